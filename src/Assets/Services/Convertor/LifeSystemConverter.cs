/*
 * Writes a plain integer into the PriceForRecoverAtOnce field of a LifeSystem passed by reference.
 */
using Assets.Scripts._SharedData;

namespace Assets.Services.Convertor
{
    public static class LifeSystemConverter
    {
        public static void ToComponent(int inParam, ref LifeSystem param)
        {
            param.PriceForRecoverAtOnce = inParam;
        }
    }
}
