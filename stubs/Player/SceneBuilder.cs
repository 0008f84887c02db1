// The host's scene builder: engine scenes are not written, so each scene ("game" and every map scene of
// ScenesConfig column 1) is laid out here as a plain scene holding the game's own components.
using System;
using System.Collections.Generic;
using BlackHole;
using DG.Tweening;
using UnityEngine;

namespace BlackHole.Host
{
    public static class SceneBuilder
    {
        // people, cars, props, houses, buildings, towers: score keys (first 4 characters) and footprint sizes
        private static readonly string[] People = { "1005", "1006", "1007", "1008", "1009" };
        private static readonly string[] Cars = { "2013", "3004", "3005", "3006", "3007" };
        private static readonly string[] Props = { "3011", "3012", "3013", "3014", "3015", "3017" };
        private static readonly string[] Houses = { "4002", "4003", "4004", "4005", "4006", "4007", "4009" };
        private static readonly string[] Buildings = { "5001", "5002", "5003", "5004", "5005" };
        private static readonly string[] Towers = { "6001", "6002", "6003", "6004", "6005", "6006" };

        public static void Build(string scene)
        {
            if (scene == "game")
            {
                new GameObject("GameEntry").AddComponent<GameEntry>();
            }

            // Unity's player loads a scene's objects as they were saved, but here a generator
            // seeded from the scene's name places every position and size, so the same name gives
            // the same layout on every run. For example, "game" hashes to 3165170 by seed = seed *
            // 31 + c, with overflow wrapping.
            var random = new System.Random(Seed(scene));
            Vector2 half = HalfSize(scene);
            var tools = new GameObject("SceneTools", typeof(SceneTools));

            var create = Child(tools.transform, "CreatePlayerPosition", Vector3.zero);
            for (int i = 0; i < 20; i++)
            {
                Child(create, "Position" + i, new Vector3(Range(random, -20, 20), 0, Range(random, -20, 20)));
            }

            var nodes = Child(tools.transform, "GenerateNodes", Vector3.zero);
            var building = Child(tools.transform, "building", Vector3.zero);
            int n = 0;
            for (int i = 0; i < 5; i++)
            {
                var node = Child(nodes, "Node" + i, i == 0 ? Vector3.zero : new Vector3(half.x * (i % 2 == 0 ? 0.5f : -0.5f), 0, half.y * (i < 3 ? 0.5f : -0.5f)));
                for (int k = 0; k < 16; k++)
                {
                    Box(building, Pick(random, People), n++, node.position.x + Range(random, -12, 12), node.position.z + Range(random, -12, 12), 0.6f, 1.8f);
                }
            }
            Child(tools.transform, "SphereBoundary", Vector3.zero);

            for (float x = -half.x + 10; x <= half.x - 10; x += 20)
            {
                for (float z = -half.y + 10; z <= half.y - 10; z += 20)
                {
                    double kind = random.NextDouble();
                    if (kind < 0.4) Box(building, Pick(random, Houses), n++, x, z, Range(random, 3, 7), Range(random, 4, 8));
                    else if (kind < 0.65) Box(building, Pick(random, Buildings), n++, x, z, Range(random, 8, 12), Range(random, 10, 20));
                    else if (kind < 0.75) Box(building, Pick(random, Towers), n++, x, z, Range(random, 13, 18), Range(random, 25, 40));
                    else Box(building, Pick(random, Props), n++, x, z, Range(random, 1.2f, 2.5f), 1.5f);

                    for (int k = 0; k < 2; k++)
                    {
                        Box(building, Pick(random, People), n++, x + 9 + Range(random, -1, 1), z + Range(random, -9, 9), 0.6f, 1.8f);
                    }
                    Box(building, Pick(random, Cars), n++, x + Range(random, -9, 9), z + 9, 1.8f, 1.5f, 4f);
                }
            }

            if (scene != "game")
            {
                Movers(tools.transform, building, n, new Vector2(half.x + 2.5f, half.y + 2.5f));
            }
        }

        // the moving things of a map scene: a road loop along the edge with two cars (each with a head sensor in front), a person
        // walking across it (spawned again once the garbage volume below the ground removes it), dinosaurs (a fast one behind a
        // slow one) and ships on looping paths in two corners, and the world-space canvas of the trails
        private static void Movers(Transform tools, Transform building, int n, Vector2 edge)
        {
            var road = Child(tools, "Road", Vector3.zero);
            var corners = new RoadInfo[4];
            for (int i = 0; i < 4; i++)
            {
                corners[i] = Child(road, "RoadInfo" + i, new Vector3(i < 2 ? edge.x : -edge.x, 0, i % 3 == 0 ? -edge.y : edge.y)).gameObject.AddComponent<RoadInfo>();
            }
            for (int i = 0; i < 4; i++)
            {
                corners[i].nextRoads.Add(corners[(i + 1) % 4]);
            }
            for (int i = 0; i < 2; i++)
            {
                GameObject car = Box(building, Cars[i], n++, edge.x - 30 * i, -edge.y, 1.8f, 1.5f, 4f);
                car.transform.rotation = Quaternion.Euler(0, 90 * i, 0);
                car.AddComponent<CarActor>().currentInfo = corners[3 * i];
                car.AddComponent<CarTrigger>();
                var head = Child(car.transform, "Head", new Vector3(0, 0.75f, 5)).gameObject;
                head.AddComponent<BoxCollider>().isTrigger = true;
                head.GetComponent<BoxCollider>().size = new Vector3(1, 1, 2);
                head.AddComponent<Rigidbody>().isKinematic = true; // its own body: the sensor's contacts are not the car's
                head.AddComponent<CarHeadTrigger>();
            }

            var spawner = new GameObject("PersonSpawnHolder").AddComponent<PersonSpawnHolder>();
            spawner.prefabArray = new[] { Resources.Load<GameObject>("Prefabs/Person").GetComponent<PersonActor>() };
            Child(spawner.transform, "Waypoint0", new Vector3(edge.x - 8, 0, 0));
            Child(spawner.transform, "Waypoint1", new Vector3(edge.x + 1.5f, 0, 0));
            var garbage = Child(Child(tools, "Ground", Vector3.zero), "HoleGarbageCollect", new Vector3(0, -2.5f, 0)).gameObject;
            garbage.AddComponent<BoxCollider>().isTrigger = true;
            garbage.GetComponent<BoxCollider>().size = new Vector3(4 * edge.x, 3, 4 * edge.y);
            garbage.AddComponent<HoleGarbageCollect>().garbageNameSet = new List<string> { "Person" };

            OnPaths<DinosaurAIManager>(tools, "DinosAIManager", "8001_Dino", new Vector3(22.5f - edge.x, 0, 22.5f - edge.y), new Vector3(3, 4, 6), 20, 60);
            OnPaths<ShipAIManager>(tools, "ShipAIManager", "8002_Ship", new Vector3(edge.x - 22.5f, 0, edge.y - 22.5f), new Vector3(4, 3, 10), 60, 60);
            Child(new GameObject("TrailCanvas", typeof(Canvas)).transform, "AnimTrailRoot", Vector3.zero).gameObject.AddComponent<AnimTrailRoot>();
        }

        private static void OnPaths<T>(Transform tools, string root, string name, Vector3 centre, Vector3 size, params float[] durations) where T : Component
        {
            var manager = Child(tools, root, centre);
            var square = new[] { new Vector3(12, 0, -12), new Vector3(12, 0, 12), new Vector3(-12, 0, 12), new Vector3(-12, 0, -12) };
            for (int i = 0; i < durations.Length; i++)
            {
                GameObject go = Box(manager, name.Substring(0, 4), i, centre.x + square[i].x, centre.z + square[i].z, Math.Min(size.x, size.z), size.y, Math.Max(size.x, size.z));
                go.name = name + i;
                var path = go.AddComponent<DOTweenPath>();
                for (int k = 1; k <= 4; k++) path.wps.Add(centre + square[(i + k) % 4]);
                path.duration = durations[i];
                path.loops = -1;
                path.easeType = Ease.Linear;
                path.orientType = DG.Tweening.Plugins.Options.OrientType.ToPath;
                if (typeof(T) == typeof(ShipAIManager)) go.AddComponent<ShipTrigger>();
                else go.AddComponent<Animator>();
            }
            manager.gameObject.AddComponent<T>();
        }

        private static Vector2 HalfSize(string scene)
        {
            switch (scene)
            {
                case "Haidao": return new Vector2(140, 140);
                case "Jurassic": return new Vector2(160, 160);
                case "Changan": return new Vector2(110, 110);
                case "Christmas": return new Vector2(115, 160);
                case "Candyworld": return new Vector2(125, 125);
                default: return new Vector2(120, 120);
            }
        }

        private static GameObject Box(Transform parent, string key, int index, float x, float z, float size, float height, float length = 0)
        {
            var go = new GameObject(key + "_" + index);
            go.transform.SetParent(parent, false);
            go.transform.position = new Vector3(x, 0, z);
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(size, height, length > 0 ? length : size);
            box.center = new Vector3(0, height / 2, 0);
            return go;
        }

        private static Transform Child(Transform parent, string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go.transform;
        }

        private static string Pick(System.Random random, string[] keys)
        {
            return keys[random.Next(keys.Length)];
        }

        private static float Range(System.Random random, float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        private static int Seed(string scene)
        {
            int seed = 0;
            foreach (char c in scene) seed = seed * 31 + c;
            return seed;
        }
    }
}
