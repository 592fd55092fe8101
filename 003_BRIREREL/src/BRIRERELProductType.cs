/*
 * Product models by number, from 0 for unknown up to 16; each value is fixed and does not depend
 * on its place in the list.
 */
namespace BRIREREL
{
    public enum BRIRERELProductType
    {
        BRIREREL_Unknown = 0,
        RoboMaster_S1 = 1,
        RoboMaster_EP = 2,
        RoboMaster_EDU = 3,
        RoboMaster_EPLite = 4,
        RoboMaster_3DE = 5,
        RoboMaster = 6,
        COMPANION_COMPUTER = 7,
        Tello = 8,
        TelloEDU = 9,
        M210Plus = 10,
        M2EP = 11,
        M2ED = 12,
        kBRIRERELInspire1EP = 13,
        P20_EDU = 14,
        BRIRERELProduct_Duck = 15,
        Bear = 16,
    }
}
