/*
 * Turns one raw device frame into a HardwareData. Header fields are read at fixed byte positions,
 * then two length-prefixed blocks give cell and alarm/voltage data, and the serial is counted from
 * the end of the array. Most numbers are read by formatting bytes as hex text and parsing that
 * text again. Any exception discards the result and yields null, except a bad clock, which leaves
 * the default RTC.
 */
using System;
using System.Text;

namespace BELROVEL.Hardware.TableReader.Tcp
{
    public class Decoder
    {
        public HardwareData Decode(byte[] rawMessage)
        {
            HardwareData data = new HardwareData();

            try
            {
                data.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                data.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                data.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2")
                                    + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2")
                                    + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2")
                                    + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");

                //ID4:12:13:14:15:16:17:18
                data.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                // The six clock bytes are year after 2000, month, day, hour, minute and second. An
                // impossible value such as month 13 throws here, and only RTC keeps its 1970
                // default.
                try
                {
                    //yy:20:21:22:23:24:25
                    String year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                    String month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                    String day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                    String hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                    String minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                    String second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
                    data.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {

                }


                //26`27-[28`29-30`31`32`33]-34`35-36`37`38`39`40`41`42`43-[44`45-46`47`48`49`50-51`52`53`54`55-56`57`58`59-60`61`62`63-64`65`66`67-68`69`70`71-72`73`74`75-76`77`78`79-80`81`82`83-84`85`86`87-88`89`90`91-92`93`94`95-96`97`98`99-100`101`102`103-104`105`106`107-108`109`110`111-112`113`114`115-116`117`118`119-120`121`122`123-124`125`126`127-128`129`130`131]-132`133-134`135`136`137`138`139`140`141`142`143-144`145-146`147`-148`149-150`151`152`153-154`155`156`157`158`159`160[AB`...`AD`AE]-161`162`163`164`165`166-167`168`169`170`171-172`173`174`175-176`177`178`179-180`181`182`183-184`185`186`187-188`189`190`191-192`193`194`195
                int offset = 26;

                //26`27-[28`29-30`31`32`33]
                int length = (rawMessage[offset] * 256 + rawMessage[offset + 1]);
                // Each block starts with a big-endian two-byte length of its body only, so the
                // next block starts length + 2 bytes later. A length of 8 at offset 26 puts the
                // next block at 36, and a length of 0 leaves the defaults.
                if (length > 0)
                {
                    //28`29-30`31`32`33
                    data.LACCI = BitConverter.ToString(rawMessage, offset + 2, 4).Replace("-", "");
                    if (length > 4)
                    {
                        // The hex text is parsed as decimal, so bytes 04 60 give 460. A byte
                        // containing a hex letter throws, and the whole decode returns null.
                        data.MCC = Convert.ToInt32(BitConverter.ToString(rawMessage, offset + 6, 2).Replace("-", ""));
                        data.MNC = Convert.ToInt32(BitConverter.ToString(rawMessage, offset + 8, 2).Replace("-", ""));
                    }
                }

                //34`35-36`37`38`39`40`41`42`43
                offset = offset + length + 2;
                length = (rawMessage[offset] * 256 + rawMessage[offset + 1]);
                // GSMStatus is the offset+5 byte as eight binary digits, so 0x05 gives "00000101".
                // VBV and V1 to V4 are big-endian pairs divided by 1000, so 0C E4 gives 3.3.
                if (length > 0)
                {
                    //36
                    data.Alram = BitConverter.ToString(rawMessage, offset + 2, 1).Replace("-", "");

                    //38 GSM CSQ
                    data.GSMCSQ = rawMessage[offset + 4];
                    //39
                    data.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, offset + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                    //40 41 VBV
                    data.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, offset + 6, 2).Replace("-", ""), 16)) / 1000;
                    //42 43 ADC1
                    data.V1 = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, offset + 8, 2).Replace("-", ""), 16)) / 1000;
                    //44 45 ADC2
                    data.V2 = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, offset + 10, 2).Replace("-", ""), 16)) / 1000;
                    //46 47 ADC3
                    data.V3 = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, offset + 12, 2).Replace("-", ""), 16)) / 1000;
                    //48 49 ADC4
                    data.V4 = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, offset + 14, 2).Replace("-", ""), 16)) / 1000;
                }
                //[AB`...`AD`AE]-161`162`163`164`165`166
                //191`192`193`194`195
                data.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();

                // Serial is the pair starting six bytes from the end, so 01 2C gives "300".
                return data;
            }
            catch (Exception)
            {

            }

            // Reached only when a read above threw, such as on a frame too short for an offset.
            return null;
        }

        public Decoder()
        {

        }
    }
}
