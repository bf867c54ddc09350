namespace dorlavex.share
{
	/// <summary>
	/// CLASS ClientConstants
	/// DESCRIPTION	Các hằng số sử dụng chung trong toàn bộ lớp dorlavex.share của client
	/// </summary>
	public class ClientConstants
	{
		/// <summary>
		/// Owner ID string that marks an item as belonging to the app itself rather than to a user.
		/// </summary>
		public const string OWNERID_APP = "app";

		/// <summary>
		/// Chat channel IDs are plain strings that must match the server's channel names exactly.
		/// </summary>
		public const string CHAT_CHANNELID_GLOBAL			= "global";
		public const string CHAT_CHANNELID_INVITATION		= "invite";
		public const string CHAT_CHANNELID_NOTIFICATION		= "noti";

		// Các hình ảnh trong list hay grid không lưu url đầy đủ lên server
		// Chỉ lưu url dùng làm request. Url đầy đủ sẽ được build trên Client khi hiển thị ra
		// Lý do là để truyền data đi nhanh hơn và nếu trường hợp file đó trên server bị chuyển đổi
		// thì mọi Client vẫn hiện tốt bình thường. Các client chỉ request lại hình trong lần đầu
		// Nếu url được truyền đầy đủ (http://host:port/domain/path/file.jpg) thì 1 số dữ liệu được 
		// serialize luôn url này làm url request để download về.
		public const string URL_ALBUM					= "0__??__0";

		/// <summary>
		/// Sub-rank filter value meaning every sub-rank; it matches the "All" code used by
		/// EGameType.ALL.
		/// </summary>
		public const string SUB_RANK_ALL				= "All";
		/// <summary>
		/// Number of items requested per page in list queries.
		/// </summary>
		public const int PAGE_SIZE						= 20;
		/// <summary>
		/// Separator placed between entries in a combined "like also" string.
		/// </summary>
		public const string LIKE_ALSO_SEPARATOR			= ">";
	}

}
