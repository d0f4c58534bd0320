/*
 * Serializable error payload carrying an error string and its zone ID.
 */
using System;
namespace TapsellSDK
{
	[Serializable]
	public class TapsellError
	{
		public string error;
		public string zoneId;
	}
}
