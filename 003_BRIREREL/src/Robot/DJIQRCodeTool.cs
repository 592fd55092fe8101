/*
 * Builds the provisioning string for a QR code from Wi-Fi settings. GetQRMessage turns each input
 * into bytes, writes a 16-bit header holding flags and lengths, and then appends the random code,
 * country code, SSID, password and the optional BSSID and port. The finished buffer goes through
 * BRIRERELCommonAlgorithm.SimpleEncrypt and then Base64Encode. GetBSSIDBytes supplies the six-byte
 * BSSID form.
 */
namespace BRIREREL.Robot
{
    using System;
    using System.Text;
    using BRIREREL.Foundations;

    public static class DJIQRCodeTool
    {
        public static string GetQRMessage(UInt64 pRandCode, string pCC, string pSSID, string pPwd, string pBSSID, UInt16 pPort)
        {
            if (string.IsNullOrEmpty(pCC))
            {
                pCC = "CN";
            }

            if (string.IsNullOrEmpty(pSSID))
            {
                // Replacing null with an empty string keeps Encoding.UTF8.GetBytes from receiving
                // null; the field then has zero length.
                pSSID = "";
            }

            if (string.IsNullOrEmpty(pPwd))
            {
                pPwd = "";
            }

            bool isBSSIDConfig = true;
            if (string.IsNullOrEmpty(pBSSID))
            {
                isBSSIDConfig = false;
            }

            bool isPortConfig = true;
            // For an unsigned value this test is true only when pPort is 0.
            if (pPort <= 0)
            {
                isPortConfig = false;
            }

            Byte[] bRandCode = BitConverter.GetBytes(pRandCode);
            Byte[] bCC = Encoding.UTF8.GetBytes(pCC);
            Byte[] bSSID = Encoding.UTF8.GetBytes(pSSID);
            Byte[] bPwd = Encoding.UTF8.GetBytes(pPwd);
            Byte[] bBSSID = GetBSSIDBytes(pBSSID);
            Byte[] bPort = BitConverter.GetBytes(pPort);
            int nssidLength = bSSID.Length;
            int nPwdLength = bPwd.Length;
            int nIsBSSIDConfig = isBSSIDConfig ? 1 : 0;
            // Bit 12 is the port flag, bit 11 the BSSID flag, bits 6 to 10 the password byte
            // length and bits 0 to 5 the SSID byte length. The lengths are ORed in without
            // masking, so they must stay within 31 and 63 bytes. For example, a 4-byte SSID, an
            // 8-byte password, a BSSID and a port give 4096+2048+512+4 = 0x1A04. BitConverter
            // writes it in machine byte order.
            Byte[] bCombinedInfo = BitConverter.GetBytes((UInt16)(((isPortConfig ? 1 : 0) << 12) | (nIsBSSIDConfig << 11) | (nPwdLength << 6) | nssidLength));
            
            // bBSSID has length 0 when no BSSID is given, so this sum fits that case without a
            // branch.
            int nTotalLength = bCombinedInfo.Length + bRandCode.Length + bCC.Length + bSSID.Length + bPwd.Length + bBSSID.Length;
            if (isPortConfig)
            {
                // For example, 2+8+2+4+8+6+2 gives a 32-byte buffer for the values in the header
                // example.
                nTotalLength = bCombinedInfo.Length + bRandCode.Length + bCC.Length + bSSID.Length + bPwd.Length + bBSSID.Length + bPort.Length;
            }

            Byte[] bQrMessage = new Byte[nTotalLength];
            int index = 0;
            Array.Copy(bCombinedInfo, 0, bQrMessage, index, bCombinedInfo.Length);
            index += bCombinedInfo.Length;
            Array.Copy(bRandCode, 0, bQrMessage, index, bRandCode.Length);
            index += bRandCode.Length;
            Array.Copy(bCC, 0, bQrMessage, index, bCC.Length);
            index += bCC.Length;
            Array.Copy(bSSID, 0, bQrMessage, index, bSSID.Length);
            index += bSSID.Length;
            Array.Copy(bPwd, 0, bQrMessage, index, bPwd.Length);
            index += bPwd.Length;
            // The copy order has to match the header flags: if a field is skipped here while its
            // flag is set, every later offset shifts.
            if(isBSSIDConfig)
            {
                Array.Copy(bBSSID, 0, bQrMessage, index, bBSSID.Length);
                index += bBSSID.Length;
            }

            if (isPortConfig)
            {
                Array.Copy(bPort, 0, bQrMessage, index, bPort.Length);
                index += bPort.Length;
            }

            bQrMessage = BRIRERELCommonAlgorithm.SimpleEncrypt(bQrMessage);
            return BRIRERELCommonAlgorithm.Base64Encode(bQrMessage);
        }

        private static Byte[] GetBSSIDBytes(string bssid)
        {
            if(string.IsNullOrEmpty(bssid))
            {
                return new Byte[0];
            }

            Byte[] bytes = new Byte[6];
            // Accepts either colon or dash separators. Each part is parsed as hex, so
            // "AA:BB:CC:00:11:22" gives 0xAA, 0xBB, 0xCC, 0x00, 0x11, 0x22. Any part past the
            // sixth is ignored.
            string[] numberChars = bssid.Split(new char[] { ':', '-' });
            // With fewer than six parts the array stays at six zero bytes. A part that is not hex
            // or exceeds 0xFF makes Convert.ToByte throw.
            if(numberChars.Length >= 6)
            {
                for(int i = 0; i < 6; ++i)
                {
                    bytes[i] = Convert.ToByte(numberChars[i], 16);
                }
            }

            return bytes;
        }
    }
}
