/*
 * Client-side helpers for the license check. They include a form POST wrapper that turns any
 * failure into "Err0", a WMI query that collects adapter MAC and IP, and an MD5-based key built
 * from InSysType and the MAC. Two small string checks complete the set. InSysType must be set
 * before GetMacCodeForKey, because it is prefixed both to the hashed input and to the result.
 */
using System;
using System.Text;
using System.Net;
using System.Management;

namespace RegisterClientFunction
{
    /// <summary>
    /// 类名：ClientFunction
    /// 功能描述：加密狗客户端类
    /// </summary>
    public class ClientFunction
    {
        private string SystemType;
        public string InSysType 
        { 
            get { return SystemType; }
            set { SystemType = value; }
        }

		public string RequestPost(string PostData,string url,bool isProxy)
		{
			string result = "";
			byte[] postData;
			try
			{
				// The body is a single form field s holding the URL-encoded data.
				postData = System.Text.Encoding.UTF8.GetBytes("s=" + System.Web.HttpUtility.UrlEncode(PostData));
				System.Net.WebClient wc = new System.Net.WebClient();
				wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
				wc.Headers.Add("ContentLength",PostData.Length.ToString());
				if (isProxy)
				{
					// When isProxy is true the request goes through the machine's system proxy
					// settings.
					wc.Proxy = WebRequest.GetSystemWebProxy(); //获取IE代理
				}
				byte[] responseData = wc.UploadData(url, "POST", postData);
				result = System.Text.Encoding.UTF8.GetString(responseData);
				postData = null;
				responseData = null;
				wc.Dispose();

			}
			catch (Exception)
			{
				// Any exception, such as a network failure, an HTTP error status or a null
				// argument, becomes "Err0".
				result = "Err0";
				return result.Trim();
			}
			return result.Trim();
		}

        public string GetMAC() 
        {
            string mac="";
            string ip="";
            ManagementClass mcMAC = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection objCollect = mcMAC.GetInstances();
            // MACs of all IP-enabled adapters are concatenated with no separator, while ip is
            // overwritten each time. Two adapters give "mac1mac2|ip2", where ip2 is the first
            // address of the last enabled adapter.
            foreach (ManagementObject objMO in objCollect)
            {
                if ((bool)objMO["IPEnabled"])
                {
                    mac = mac + objMO["MACAddress"].ToString();
                    String[] addresses = (String[])objMO["IPAddress"];
                    if (addresses.Length > 0)
                    {
                        ip = addresses[0];
                    }
                }
            }
            string reslut=mac+"|"+ip;
            return reslut;
        }

        public string GetMacCodeForKey(string str) 
        {
            // With InSysType "X" and str "M", this hashes "XM", keeps 16 hex characters,
            // uppercases them and returns "X" followed by those 16 characters.
            str = InSysType + str;
            str = md5(str, 16).ToUpper();
            string result = InSysType + str;
            return result;
        }

        public string md5(string str, int code)
        {
            // Code 16 keeps characters 8 to 23, the middle half of the 32-character lowercase hex
            // digest. Any other code returns all 32 characters.
            if (code == 16)
            { return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16); }
            else
            { return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower(); }
        }

        public string InitString(string str)
        {
            // Removes every single quote; null or empty input returns an empty string.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace("'", "");
            }
            else
            {
                str = "";
            }
            return str;
        }

        public bool IsNumeric(string str)
        {
            if (str == null || str == "") return false;
            char[] chArr = new char[str.Length];
            chArr = str.ToCharArray(); 
            for (int i = 0; i < chArr.Length; i++)
            {
                // Only ASCII 0 to 9 pass, so a sign, a decimal point or whitespace gives false.
                // There is no length limit, so true does not mean the value fits an int.
                if (chArr[i] < '0' || chArr[i] > '9') return false;
            }
            return true;
        }

    }
}
