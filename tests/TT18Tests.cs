/*
 * Checks the TT18 decoders against fixed hex frames and pins two derived readings: Battery as a
 * step function of VBV, and RSSI as a function of GSMCSQ. The TCP and UDP decoders accept the same
 * frame layout. The table tests set the raw field on a bare HardwareData and read the derived one.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class TT18Tests
    {
        [Fact]
        public void Decode_gives_one_cell_battery_and_RSSI()
        {
            var data = new TT18.Tcp.Decoder().Decode(Convert.FromHexString(
                "545A00000000040801000000086612345678901218010F0A141E000811223344046000010009AA001F05019048FA3C0007A1B20D0A"));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("0408", data.HardwareType);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            // LACCI holds one string entry per cell: MCC, a two-digit MNC and an eight-hex-digit
            // cell ID.
            Assert.Equal(new[] { "460", "01", "11223344" }, Assert.Single(data.LACCI));
            Assert.Equal(4, data.VBV);
            // A VBV of 4 lies between the 4.03 and 3.93 steps of the table below, so Battery reads
            // 90.
            Assert.Equal(90, data.Battery);
            Assert.Equal(-52, data.RSSI);
            Assert.Equal(-22.98, data.Temperature);
            Assert.Equal(0.6, data.Humidity);
        }

        [Fact]
        public void Decode_of_a_multi_cell_segment_gives_each_cell()
        {
            var data = new TT18.Udp.Decoder().Decode(Convert.FromHexString(
                "545A00000000040801000000086612345678901218010F0A141E0013020804600001112233440804600001556677880009AA001F05019048FA3C0007A1B20D0A"));

            Assert.Equal(2, data.LACCI.Count);
            Assert.Equal(new[] { "460", "01", "11223344" }, data.LACCI[0]);
            Assert.Equal(new[] { "460", "01", "55667788" }, data.LACCI[1]);
            Assert.Equal(4, data.VBV);
        }

        [Fact]
        public void Battery_follows_the_4_04_volt_table()
        {
            var data = new TT18.HardwareData();
            double[] vbv = { 4.04, 4.03, 3.93, 3.87, 3.82, 3.75, 3.7, 3.67, 3.6, 3.5, 3.49 };
            double[] percent = { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10, 5 };
            // Each listed voltage is a band edge: 4.04 gives 100 but 4.03 already gives 90, and
            // 3.5 gives 10 while 3.49 drops to 5.
            for (int i = 0; i < vbv.Length; i++)
            {
                data.VBV = vbv[i];
                Assert.Equal(percent[i], data.Battery);
            }
        }

        [Fact]
        public void RSSI_follows_the_CSQ()
        {
            var data = new TT18.HardwareData();
            int[] csq = { 31, 30, 2, 1, 0 };
            int[] dbm = { -52, -54, -110, -111, -115 };
            // From 2 to 31 the expected values fit -114 + 2·CSQ (30 gives -54), but 1 and 0 map to
            // -111 and -115, off that line.
            for (int i = 0; i < csq.Length; i++)
            {
                data.GSMCSQ = csq[i];
                Assert.Equal(dbm[i], data.RSSI);
            }
        }
    }
}
