/*
 * A scene-wide singleton that exposes only the isDebugCarLine switch.
 */
using SoulEngine;

public class CarMapManager : UnitySingleton<CarMapManager>
{
    public bool isDebugCarLine;
}
