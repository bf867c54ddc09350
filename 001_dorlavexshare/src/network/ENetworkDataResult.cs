/*
 * Byte-backed codes 0 to 4, NONE through SPLIT_COMPRESS, for network data results.
 */
namespace dorlavex.share.network
{
	public enum ENetworkDataResult : byte
	{
		NONE,
		PLAIN,
		COMPRESS,
		SPLIT,
		SPLIT_COMPRESS
	}
}
