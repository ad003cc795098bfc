/*
 * Decides whether two objects hold the same data. Each is serialized to JSON, its ASCII bytes are
 * hashed with MD5, and the two hashes are compared byte by byte.
 */
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using System.Text;
using System.Security.Cryptography;

namespace Bellalix.Utils.Droid.Tools
{
	public class DataComparer:IDataComparer
	{
		
		public bool AreTheSame(object oldData,object newData)
		{
			byte[] dataBytes = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(oldData));

			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] oldHash = md5.ComputeHash(dataBytes);

			dataBytes = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(newData));

			md5 = new MD5CryptoServiceProvider();
			byte[] newHash = md5.ComputeHash(dataBytes);

			if (newHash.Length == oldHash.Length){
				
				var i = 0;
				// Stops at the first differing byte; only running past the end means every byte
				// matched.
				while ((i < newHash.Length) && (newHash[i] == oldHash[i]))
				{
					i++;
				}
				return (i == newHash.Length);
			}
			return false;
		}
	}
}
