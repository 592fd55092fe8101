/*
 * Builds and reads the Wi-Fi setup payload carried in a QR code. Encode packs a 16-bit length
 * word, the 8-byte app ID, the country code, SSID, password and an optional 6-byte BSSID, then
 * encrypts and Base64-encodes the result. Decode reverses this with fixed offsets, assuming a
 * 2-byte country code. In the length word, bits 0-5 hold the SSID byte count, bits 6-10 the
 * password byte count and bit 11 the BSSID flag.
 */
using BRIREREL.Foundations;
using System;
using System.Text;
using UnityEngine;

namespace BRIREREL.Robot.Service
{
    public class BRIRERELNetworkQRMessage
    {

        public string SSID { get; set; }
        public string BSSID { get; set; }
        public string Password { get; set; }
        public string CountryCode { get; set; }

        /// <summary>
        /// With an empty SSID, GetQRMessage returns an empty string until SSID is set.
        /// </summary>
        public BRIRERELNetworkQRMessage() {
            this.SSID = string.Empty;
            this.BSSID = string.Empty;
            this.Password = string.Empty;
            this.CountryCode = "CN";
        }

        public BRIRERELNetworkQRMessage(string ssid, string pwd, string bssid = "")
        {
            this.SSID = ssid;
            this.BSSID = bssid;
            this.Password = pwd;
            this.CountryCode = "CN";
        }

        public string GetQRMessage()
        {
            return Encode();
        }

        public void ParseQRMessage(string msg)
        {
            Decode(msg);
        }

        /// <summary>
        /// Returns an empty string when SSID is null or empty; all lengths are UTF-8 byte counts,
        /// not character counts.
        /// </summary>
        private string Encode() {
            if (!Valid()) {
                return string.Empty;
            }
            byte[] bssid_bytes = GetBSSIDBytes(); ;
            byte[] appid_bytes = BitConverter.GetBytes(BRIRERELHelper.GetAppID());
            byte[] ssid_bytes = Encoding.UTF8.GetBytes(this.SSID);
            byte[] pwd_bytes = Encoding.UTF8.GetBytes(this.Password);
            byte[] cc_bytes = Encoding.UTF8.GetBytes(this.CountryCode);

            int has_bssid = HasBSSID() ? 1: 0;
            int ssid_length = ssid_bytes.Length;
            int pwd_Length = pwd_bytes.Length;

            // Example: SSID "Lab" (3 bytes), an 8-byte password and a BSSID give (1<<11)|(8<<6)|3
            // = 2563. The fields hold up to 63 SSID bytes and 31 password bytes; BitConverter
            // writes the word in machine byte order.
            byte[] length_bytes = BitConverter.GetBytes((ushort)((has_bssid << 11) | (pwd_Length << 6) | ssid_length));


            byte[] combine_bytes = new byte[length_bytes.Length + appid_bytes.Length + ssid_bytes.Length + pwd_Length + cc_bytes.Length + bssid_bytes.Length];

            int copy_start = 0;
            Array.Copy(length_bytes, 0, combine_bytes, copy_start, length_bytes.Length);
            copy_start += length_bytes.Length;

            Array.Copy(appid_bytes, 0, combine_bytes, copy_start, appid_bytes.Length);
            copy_start += appid_bytes.Length;

            // The country code goes before the SSID because Decode reads it at the fixed offset 10
            // as exactly two bytes.
            Array.Copy(cc_bytes, 0, combine_bytes, copy_start, cc_bytes.Length);
            copy_start += cc_bytes.Length;

            Array.Copy(ssid_bytes, 0 , combine_bytes, copy_start, ssid_bytes.Length);
            copy_start += ssid_bytes.Length;

            Array.Copy(pwd_bytes, 0, combine_bytes, copy_start, pwd_bytes.Length);
            copy_start += pwd_bytes.Length;

            // bssid_bytes is empty when there is no BSSID, so this copy only adds bytes when the
            // flag bit is set.
            if (HasBSSID())
            {
                Array.Copy(bssid_bytes, 0, combine_bytes, copy_start, bssid_bytes.Length);
                copy_start += bssid_bytes.Length;
            }

            combine_bytes = BRIRERELCommonAlgorithm.SimpleEncrypt(combine_bytes);

            return BRIRERELCommonAlgorithm.Base64Encode(combine_bytes);
        }

        /// <summary>
        /// Offsets: length word at 0, app ID at 2, country code at 10, SSID from 12, then password,
        /// then BSSID. The app ID is only logged. Decoding 2563 gives 2563 &amp; 0x3f = 3, (2563
        /// &gt;&gt; 6) &amp; 0x1f = 8, and bit 11 set.
        /// </summary>
        private void Decode(string msg)
        {
            byte[] datas = BRIRERELCommonAlgorithm.SimpleDecrypt(BRIRERELCommonAlgorithm.Base64Decode(msg));
            UInt16 length_u16 = BitConverter.ToUInt16(datas, (0));
            UInt16 ssid_length = (UInt16)(length_u16 & 0x3f);
            UInt16 pwd_length = (UInt16)((length_u16 >> 6) & 0x1f);
            bool has_bssid = ((length_u16 >> 11)&0x1) > 0;

            UInt64 appid = BitConverter.ToUInt64(datas, 2);

            byte[] cc_bytes = new byte[2];
            Array.Copy(datas, 10, cc_bytes, 0, 2);
            string cc_str = Encoding.UTF8.GetString(cc_bytes);
            byte[] ssid_bytes = new byte[ssid_length];
            Array.Copy(datas, 12, ssid_bytes, 0, ssid_length);
            string ssid_str = Encoding.UTF8.GetString(ssid_bytes);

            byte[] pwd_bytes = new byte[pwd_length];
            Array.Copy(datas, 12 + ssid_length, pwd_bytes, 0, pwd_length);
            string pwd_str = Encoding.UTF8.GetString(pwd_bytes);

            byte[] bssid_bytes = new byte[6];
            if (has_bssid)
            {
                Array.Copy(datas, 12 + ssid_length + pwd_length, bssid_bytes, 0, 6);
            }
            // Used only for the log line; the stored BSSID is rebuilt below as dash-separated hex,
            // which GetBSSIDBytes accepts since it splits on ':' and '-'.
            string bssid_str = Encoding.UTF8.GetString(bssid_bytes);
            Debug.LogFormat("QRInfo: AppID: {0}, SSID: {1}, Pwd: {2}, CC: {3}, BSSID: {4}", appid, ssid_str, string.IsNullOrEmpty(pwd_str) ? string.Empty : "******", cc_str, bssid_str);
            this.SSID = ssid_str;
            this.Password = pwd_str;
            this.CountryCode = cc_str;
            this.BSSID = has_bssid ? BitConverter.ToString(bssid_bytes) : string.Empty;
        }

        private bool Valid()
        {
            if(string.IsNullOrEmpty(this.SSID))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// An empty BSSID gives zero bytes; fewer than six parts gives six zero bytes; each part is
        /// parsed as hex, and Convert.ToByte throws FormatException on a non-hex part.
        /// </summary>
        private byte[] GetBSSIDBytes()
        {
            if (string.IsNullOrEmpty(this.BSSID))
            {
                return new byte[0];
            }
            byte[] ret_bssid = new byte[6];
            string[] b_ids = this.BSSID.Split(new char[] { ':', '-' });
            if (b_ids.Length >= 6) {
                for (int index = 0; index < 6; index++)
                {
                    ret_bssid[index] = Convert.ToByte(b_ids[index], 16);
                }
            }
            return ret_bssid;
        }

        private bool HasBSSID()
        {
            return !string.IsNullOrEmpty(this.BSSID);
        }
    }
}
