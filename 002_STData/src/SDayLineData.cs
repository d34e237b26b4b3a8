/*
 * One day's date, open, high, low, close and volume, used by CDayLine.
 */
namespace STData
{
    internal struct SDayLineData
    {
        public int Date;
        public float Open;
        public float High;
        public float Low;
        public float Close;
        public float Volume;
    }
}
