/*
 * Holds one user's record as filled from a parsed dictionary and sends a profile subset back
 * through ToSerializableObject. Helper methods derive an age bucket from BirthYear, split
 * FriendableID into a type and an ID with ClientUtils.SplitKey, and test single bits of
 * SocialActionsDone. Almost every field is nullable, so an unset value can be told apart from zero
 * or empty.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share.extensions;
using dorlavex.share.friend;

namespace dorlavex.share
{
	public class UserData : IJsonDeserializable<UserData>, IJsonSerializable
	{
		#region Fields
		// Basic Info
		public string ID = null;
		public string Name = null;
		public string AvatarID = null;
		public string AvatarIDDefault = null;
		/// <summary>
		/// A bit set of ESocialActionsDone values. The Is* methods below treat null as 0, so every
		/// flag reads false.
		/// </summary>
		public int? SocialActionsDone = null;
		public bool? IsOnline = null;
		public string TableNo = null;
		/// <summary>
		/// A combined key of at least two parts joined by ClientUtils.SEPARATOR: the first part is
		/// a numeric type and the second is an ID. For example, "3|u7" gives type 3 and ID "u7".
		/// </summary>
		public string FriendableID;
		public string FriendableName;

		// Assets
		public int? GemCurrent = null;
		public int? ChipLevel = null;
		public long? ChipCurrent = null;
		public long? ChipMax = null;
		public int? SpeedLevel = null;
		public int? SpeedMax = null;
		public int? StorageLevel = null;
		public int? StorageMax = null;
		public int? StorageCurrent = null;

		// Profile
		public string FullName = null;
		public int? Gender = null;
		public int? BirthYear = null;
		public int? BirthMonth = null;
		public int? BirthDay = null;
		public string BirthPlace = null;
		public string MyWord = null;
		public string Description = null;
		public string StatusText = null;
		public string MyPhone = null;

		// Game Statistics
		public int? ExpTitle = null;
		public int? ExpScore = null;
		public int? ExpLevel = null;
		public int? ExpWinCount = null;
		public int? ExpPlayCount = null;
		public string ExpBestGameType = null;
		public string ExpMostPlayedGameType = null;

		// Social Statistics
		public int? LoveCount = null;
		public int? LovedCount = null;
		public int? PostCount = null;
		public int? LikeCount = null;
		public int? LikedCount = null;
		public int? CommentedCount = null;
		public int? CommentCount = null;
		public int? ShareCount = null;
		public int? SharedCount = null;
		public int? MostLikedCount = null;
		public string MostLikedFeedID = null;
		public int? MostCommentedCount = null;
		public string MostCommentedFeedID = null;

		// Medal
		public string FacebookID = null;
		public string FacebookName = null;
		public string FacebookAvatar = null;
		public List<MedalInfo> Medals = null;


		/// <summary>
		/// Each named flag occupies its own bit, so flags combine with OR and are tested with AND.
		/// All sets the low 16 bits, which covers all four flags.
		/// </summary>
		public enum ESocialActionsDone : int
		{
			IsFriend			= 1 << 0,
			RequestFriend		= 1 << 1,
			SpamRequestFriend	= 1 << 2,
			Love				= 1 << 3,
			All					= 0xFFFF
		}

		public class MedalInfo : IJsonDeserializable<MedalInfo>
		{
			public int GiftType;
			public int RankType;
			public int Title;
			public int CurrentScore;
			public int NextScore;

			public MedalInfo ParseFromDictionary(Dictionary<string, object> dic)
			{
				if (dic == null) return null;

				GiftType = dic.GetInt32("GiftType");
				RankType = dic.GetInt32("RankType");
				Title = dic.GetInt32("Title");
				CurrentScore = dic.GetInt32("CurrentScore");
				NextScore = dic.GetInt32("NextScore");

				return this;
			}
		}
		#endregion


		#region Methods
		/// <summary>
		/// Overwrites every listed field from dic, so keys missing from dic reset fields instead of
		/// keeping earlier values. It returns this for chaining, or null on a null dic without
		/// touching the object.
		/// </summary>
		public virtual UserData ParseFromDictionary(Dictionary<string, object> dic)
		{
			if (dic == null) return null;

			this.ID = dic.GetString("ID");
			this.Name = dic.GetString("Name");
			this.AvatarID = dic.GetString("AvatarID");
			this.AvatarIDDefault = dic.GetString("AvatarIDDefault");
			this.SocialActionsDone = dic.GetInt32("SocialActionsDone");
			this.IsOnline = dic.GetBool("IsOnline");
			this.TableNo = dic.GetString("TableNo");
			this.FriendableName = dic.GetString("FriendableName");
			this.FriendableID = dic.GetString("FriendableID");

			this.GemCurrent = dic.GetInt32("GemCurrent");
			this.ChipLevel = dic.GetInt32("ChipLevel");
			this.ChipMax = dic.GetInt64("ChipMax");
			this.ChipCurrent = dic.GetInt64("ChipCurrent");
			this.SpeedLevel = dic.GetInt32("SpeedLevel");
			this.SpeedMax = dic.GetInt32("SpeedMax");
			this.StorageLevel = dic.GetInt32("StorageLevel");
			this.StorageMax = dic.GetInt32("StorageMax");
			this.StorageCurrent = dic.GetInt32("StorageCurrent");

			this.FullName = dic.GetString("FullName");
			this.BirthYear = dic.GetInt32Nullable("BirthYear");
			this.BirthMonth = dic.GetInt32Nullable("BirthMonth");
			this.BirthDay = dic.GetInt32Nullable("BirthDay");
			this.Gender = dic.GetInt32("Gender");
			this.BirthPlace = dic.GetString("BirthPlace");
			this.MyWord = dic.GetString("MyWord");
			this.Description = dic.GetString("Description");
			this.StatusText = dic.GetString("StatusText");
			this.MyPhone = dic.GetString("MyPhone");

			this.ExpTitle = dic.GetInt32("ExpTitle");
			this.ExpLevel = dic.GetInt32("ExpLevel");
			this.ExpScore = dic.GetInt32("ExpScore");
			this.ExpWinCount = dic.GetInt32("ExpWinCount");
			this.ExpPlayCount = dic.GetInt32("ExpPlayCount");
			this.ExpBestGameType = dic.GetString("ExpBestGameType");
			this.ExpMostPlayedGameType = dic.GetString("ExpMostPlayedGameType");

			this.LoveCount = dic.GetInt32("LoveCount");
			this.LovedCount = dic.GetInt32("LovedCount");
			this.PostCount = dic.GetInt32("PostCount");
			this.LikeCount = dic.GetInt32("LikeCount");
			this.LikedCount = dic.GetInt32("LikedCount");
			this.CommentCount = dic.GetInt32("CommentCount");
			this.CommentedCount = dic.GetInt32("CommentedCount");
			this.ShareCount = dic.GetInt32("ShareCount");
			this.SharedCount = dic.GetInt32("SharedCount");
			this.MostLikedCount = dic.GetInt32("MostLikedCount");
			this.MostLikedFeedID = dic.GetString("MostLikedFeedID");
			this.MostCommentedCount = dic.GetInt32("MostCommentedCount");
			this.MostCommentedFeedID = dic.GetString("MostCommentedFeedID");

			this.FacebookID = dic.GetString("FacebookID");
			this.FacebookName = dic.GetString("FacebookName");
			this.FacebookAvatar = dic.GetString("FacebookAvatar");

			// A missing or empty list leaves Medals null rather than empty, so callers must check
			// for null. An entry that is not a dictionary becomes null through the as cast, and
			// MedalInfo.ParseFromDictionary then returns null for it, which is added to the list.
			List<object> medals = dic.GetObject<List<object>, string, object>("Medals");
			if (medals == null || medals.Count <= 0)
				this.Medals = null;
			else
			{
				this.Medals = new List<MedalInfo>();

				foreach (var medal in medals)
					this.Medals.Add(new MedalInfo().ParseFromDictionary(medal as Dictionary<string, object>));
			}

			return this;
		}

		/// <summary>
		/// Only these ten profile keys are written. Name, assets, statistics and social fields are
		/// not included, and unset nullable fields are sent as null values.
		/// </summary>
		public virtual object ToSerializableObject()
		{
			return new Dictionary<string, object>
			{
				{ "ID",				this.ID },
				{ "FullName",		this.FullName },
				{ "Gender",			this.Gender },
				{ "BirthPlace",		this.BirthPlace },
				{ "BirthDay",		this.BirthDay },
				{ "BirthMonth",		this.BirthMonth },
				{ "BirthYear",		this.BirthYear },
				{ "MyWord",			this.MyWord },
				{ "Description",	this.Description },
				{ "MyPhone",		this.MyPhone },
			};
		}

		/// <summary>
		/// Age is the current year minus BirthYear, ignoring month and day, and the first bucket
		/// whose upper bound is at least that age wins. For example, 30 gives "29-34", 45 gives
		/// "35-45", 46 gives "46-60" and 61 gives "60+". Any age under 23, including negative ages,
		/// gives "18-22" because no lower bound is checked.
		/// </summary>
		public virtual string GetAgeRange()
		{
			if (!BirthYear.HasValue || !BirthYear.HasValue)
				return null;

			var year = DateTime.Today.Year - BirthYear.Value;
			var valueRange = new [] { new int[] { 22 }, new [] { 28 }, new [] { 34 }, new [] { 45 }, new [] { 60 }, new [] { int.MaxValue } };
			var labelRange = new [] { "18-22",	"23-28",	"29-34",	"35-45",	"46-60",	"60+" };

			for (int i = 0; i < valueRange.Length; i++)
				if (year <= valueRange[i][0])
					return labelRange[i];

			return null;
		}

		/// <summary>
		/// Returns None when the key is empty or has fewer than two parts. A first part that is not
		/// a number becomes 0 through ConvertInt32 and is cast as is. Parts after the second are
		/// ignored, so "3|u7|x" gives type 3.
		/// </summary>
		public EFriendableType GetFriendableType()
		{
			if (string.IsNullOrEmpty(FriendableID)) return EFriendableType.None;

			var arr = ClientUtils.SplitKey(FriendableID);

			if (arr == null || arr.Length < 2) return EFriendableType.None;

			return (EFriendableType)ClientUtils.ConvertInt32(arr[0], 0);
		}

		/// <summary>
		/// SplitKey keeps empty parts, so "3|" yields an empty string rather than null.
		/// </summary>
		public string GetFriendableID()
		{
			if (string.IsNullOrEmpty(FriendableID)) return null;

			var arr = ClientUtils.SplitKey(FriendableID);

			if (arr == null || arr.Length < 2) return null;

			return arr[1];
		}

		/// <summary>
		/// IsFriend and the three methods after it each test one bit of SocialActionsDone. For
		/// example, a value of 9 (bits 0 and 3) makes IsFriend and IsLove true and the other two
		/// false.
		/// </summary>
		public bool IsFriend()
		{
			return ((SocialActionsDone.GetValueOrDefault(0) & (int)ESocialActionsDone.IsFriend) != 0);
		}

		public bool IsRequestedFriend()
		{
			return ((SocialActionsDone.GetValueOrDefault(0) & (int)ESocialActionsDone.RequestFriend) != 0);
		}

		public bool IsSpamRequestFriend()
		{
			return ((SocialActionsDone.GetValueOrDefault(0) & (int)ESocialActionsDone.SpamRequestFriend) != 0);
		}

		public bool IsLove()
		{
			return ((SocialActionsDone.GetValueOrDefault(0) & (int)ESocialActionsDone.Love) != 0);
		}
		#endregion
	}
}
