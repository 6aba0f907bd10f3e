/*
 * Builds a machine-bound license key from MD5 hashes of system identifiers, one slot per flag in a
 * fixed order: base IDs, management serial, physical media, board and BIOS, network MAC, CPU. An
 * enabled slot appends bytes 3 and 11 of the hash of its identifier. A disabled slot, except the
 * base one, appends two bytes of a hash of the key built so far, so it still contributes two
 * formatted bytes. Format strings and separators come from the localized message table.
 */
namespace Licensing
{
	internal partial class DecryptingLicenseProvider : System.ComponentModel.LicenseProvider
	{
		internal static string BuildLicenseKey(bool includeManagementSerial, bool includePhysicalMedia, bool includeBoardAndBios, bool includeMac, bool includeBaseId, bool includeCpu)
		{
			string key;
			System.Security.Cryptography.MD5 md5;
			byte[] baseHash, serialHash, serialFiller, mediaHash, mediaFiller, boardHash, boardFiller, macHash, macFiller, cpuHash, cpuFiller;
			string result;
			// The lock serializes this with other code locking SharedLockB, and the identifier
			// queries run while it is held.
			lock (SharedLockB)
			{
				key = "";
				md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
				// The base slot is the only one that falls back to a fixed message-table string
				// when disabled, instead of a filler hash.
				if (includeBaseId)
				{
					baseHash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(QueryMachineIds()));
					key = baseHash[3].ToString(Localization.Messages.GetString(10004));
					key += baseHash[11].ToString(Localization.Messages.GetString(10012)) + Localization.Messages.GetString(10020);
				}
				else
				{
					key = Localization.Messages.GetString(10026);
				}
				if (includeManagementSerial)
				{
					serialHash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(QueryManagementSerial()));
					key += serialHash[3].ToString(Localization.Messages.GetString(10040));
					key += serialHash[11].ToString(Localization.Messages.GetString(10048)) + Localization.Messages.GetString(10056);
				}
				else
				{
					// Filler bytes are hashed from the key so far, so they depend on which earlier
					// slots were enabled. MD5 and Unicode encoding are deterministic, so the same
					// flags on the same machine give the same filler.
					serialFiller = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
					key += serialFiller[6].ToString(Localization.Messages.GetString(10062));
					key += serialFiller[7].ToString(Localization.Messages.GetString(10070)) + Localization.Messages.GetString(10078);
				}
				if (includePhysicalMedia)
				{
					mediaHash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetPhysicalMediaId()));
					key += mediaHash[3].ToString(Localization.Messages.GetString(10084));
					key += mediaHash[11].ToString(Localization.Messages.GetString(10092)) + Localization.Messages.GetString(10100);
				}
				else
				{
					// Each filler slot reads its own pair of byte indices (6 and 7, 15 and 7, 2
					// and 14, 1 and 9, 6 and 8).
					mediaFiller = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
					key += mediaFiller[15].ToString(Localization.Messages.GetString(10106));
					key += mediaFiller[7].ToString(Localization.Messages.GetString(10114)) + Localization.Messages.GetString(10122);
				}
				if (includeBoardAndBios)
				{
					boardHash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(QueryBoardAndBiosIds()));
					key += boardHash[3].ToString(Localization.Messages.GetString(10128));
					key += boardHash[11].ToString(Localization.Messages.GetString(10136)) + Localization.Messages.GetString(10144);
				}
				else
				{
					boardFiller = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
					key += boardFiller[2].ToString(Localization.Messages.GetString(10150));
					key += boardFiller[14].ToString(Localization.Messages.GetString(10158)) + Localization.Messages.GetString(10166);
				}
				if (includeMac)
				{
					macHash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetNetworkAdapterMac()));
					key += macHash[3].ToString(Localization.Messages.GetString(10172));
					key += macHash[11].ToString(Localization.Messages.GetString(10180)) + Localization.Messages.GetString(10188);
				}
				else
				{
					macFiller = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
					key += macFiller[1].ToString(Localization.Messages.GetString(10194));
					key += macFiller[9].ToString(Localization.Messages.GetString(10202)) + Localization.Messages.GetString(10210);
				}
				// The CPU slot appends no trailing separator, so the key ends with this slot's
				// second formatted byte.
				if (includeCpu)
				{
					cpuHash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetCpuIdentifier()));
					key += cpuHash[3].ToString(Localization.Messages.GetString(10216));
					key += cpuHash[11].ToString(Localization.Messages.GetString(10224));
				}
				else
				{
					cpuFiller = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
					key += cpuFiller[6].ToString(Localization.Messages.GetString(10232));
					key += cpuFiller[8].ToString(Localization.Messages.GetString(10240));
				}
				// The key is copied to result while the lock is held and returned after the lock
				// is released.
				result = key;
			}
			return result;
		}
	}
}
