/*
 * Serializable NG variants of the OBD0 ignition and fuel maps, each declaring a private boost
 * flag.
 */
using System;

namespace RomRep
{
    [System.Serializable]
    public class NGIgnMap : Obd0IgnMap
    {
        private bool boost;
    }

    [System.Serializable]
    public class NGFuelMap : Obd0FuelMap
    {
        private bool boost;
    }
}
