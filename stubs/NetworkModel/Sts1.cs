// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    public class Sts1
    {
        public int ID { get; set; }
        public bool IsBulk { get; set; }

        public static int Sts1CountByOpticRate(OpticUnit.OpticRates rate)
        {
            switch (rate)
            {
                case OpticUnit.OpticRates.Rate_STS3:
                case OpticUnit.OpticRates.Stm1:
                    return 3;
                case OpticUnit.OpticRates.R622:
                    return 12;
                case OpticUnit.OpticRates.Oc48:
                case OpticUnit.OpticRates.Vts_48:
                    return 48;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The VT's line STS-1, or -1 where it or the line VT lies outside the rate.
        /// </summary>
        public static int Sts1FromCbwVt(VT vt, OpticUnit.OpticRates rate)
        {
            return vt.Vt >= 0 && vt.Vt < 28 ? LineSts1WithinRate(vt.LineSts1, rate) : -1;
        }

        public static int Sts1FromCbwSlot(CbwSlot slot, OpticUnit.OpticRates rate)
        {
            return LineSts1WithinRate(slot.LineSts1, rate);
        }

        private static int LineSts1WithinRate(int lineSts1, OpticUnit.OpticRates rate)
        {
            return lineSts1 >= 0 && lineSts1 < Sts1CountByOpticRate(rate) ? lineSts1 : -1;
        }
    }
}
