/*
 * Serializable result pairing an ad ID with its zone ID.
 */
using System;
namespace TapsellSDK
{
	[Serializable]
	public class TapsellResult
	{
		public string adId;
		public string zoneId;
	}
}
