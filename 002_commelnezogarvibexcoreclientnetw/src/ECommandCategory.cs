namespace com.melnezo.garvibex.core.client.network
{
	/// <summary>
	/// 0x02 has no name here, so a category with that value matches none of the listed members.
	/// </summary>
	public enum ECommandCategory : byte 
    {
        COMMAND_RESPONSE = 0x00,
        REALTIME_UPDATE,

        SERVER_CONTROL = 0x03,

        // Names used by the client's network engine for the same three categories.
        UpdateBackground = COMMAND_RESPONSE,
        Update = REALTIME_UPDATE,
        System = SERVER_CONTROL
    }
}
