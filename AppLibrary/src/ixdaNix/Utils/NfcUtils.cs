/*
 * Takes the payload of the first record in the first NDEF message of an NFC intent extra and turns
 * it into a string through EquipmentAdministrationHelper. It returns null when the array is null
 * or empty.
 */
using Android.Nfc;
using Android.OS;

using AppLibrary.Helpers.NewArchitecture;

namespace ixdaNix.Utils
{
	public class NfcUtils
	{
		public static string GetPayloadFromTagIntent(IParcelable[] arrayExtra)
		{
			if (arrayExtra != null && arrayExtra.Length > 0)
			{
				NdefMessage nDefMessage0 = arrayExtra[0] as NdefMessage;
				NdefRecord nDefRecord0 = nDefMessage0.GetRecords()[0];
				byte[] payload = nDefRecord0.GetPayload();
				return EquipmentAdministrationHelper.StringForNFCPayloadBytes(payload);
			}

			return null;
		}
	}
	
}
