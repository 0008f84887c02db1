// Replacement for the maker's SoulEngine framework (not available here): a repeating countdown timer in game time.
using System;
using UnityEngine;

namespace SoulEngine
{
    public class Timer : MonoBehaviour
    {
        private float total;
        private float interval;
        private float elapsed;
        private bool paused;
        private Action tick;

        public float CurrentTime { get; private set; }

        public void StartInvokeRepeating(float total, float interval, Action tick)
        {
            this.total = total;
            this.interval = interval;
            this.tick = tick;
            CurrentTime = 0;
            elapsed = 0;
            paused = false;
        }

        public void StopTimer()
        {
            paused = true;
        }

        public void ContinueTimer()
        {
            paused = false;
        }

        private void Update()
        {
            if (tick == null || paused)
                return;
            elapsed += Time.deltaTime;
            while (tick != null && !paused && elapsed >= interval)
            {
                elapsed -= interval;
                CurrentTime += interval;
                var action = tick;
                if (CurrentTime >= total)
                    tick = null;
                action();
            }
        }
    }
}
