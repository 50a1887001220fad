namespace BrivoRix.Unity3d
{
	/// <summary>
	/// Values count from zero in declaration order; inserting or reordering members shifts every
	/// later number.
	/// </summary>
	public enum OrderStatus {
		OS_PREPARING,		// product info: requesting product info from Unified SDK server
		OS_SDK_CHECKING,	// product info: checking product info with SDK
		OS_SDK_CHECK_OK,	// product info: SDK check passed
		OS_SDK_CHECK_ERR,	// product info: error checking SDK
		OS_GS_CHECKING,		// product info: receiving setting product info from game server
		OS_GS_CHECK_OK,			// product info: game server setting up
		OS_GS_CHECK_ERR,	// product info: error checking with game server
		OS_WRONG_PRODUCT_ID,		// product info: game server setup up wrong
	}

}
