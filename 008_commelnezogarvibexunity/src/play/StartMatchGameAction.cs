/*
 * Defines two immutable game actions that pass common fields to AbstractGameAction and add their
 * own payload.
 */
using System;

using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
	public class StartMatchGameAction :
		AbstractGameAction
	{
		public readonly int ServerID;
		public readonly string ServerName;
		public readonly byte RoomID;
		public readonly string RoomName;
		public readonly byte TableID;
		public readonly long SmallBlind;
		public readonly DateTime StartMatchTime;
		public readonly long MatchDurationInSecond;
		public readonly EMatchType MatchType;

		/// <summary>
		/// Passes the shared fields to the base together with the fixed code "C", then stores the
		/// server, room, table, blind, timing and match-type values unchanged.
		/// </summary>
		public StartMatchGameAction(
			int id,
			bool isFakeAction,
			string tableNo,
			string matchNo,
			int causedSeatNo,
			DateTime actionTime,
			int serverID,
			string serverName,
			byte roomID,
			string roomName,
			byte tableID,
			long smallBlind,
			DateTime startMatchTime,
			long matchDurationInSecond,
			EMatchType matchType) : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "C")
		{
			ServerID = serverID;
			ServerName = serverName;
			RoomID = roomID;
			RoomName = roomName;
			TableID = tableID;
			SmallBlind = smallBlind;
			StartMatchTime = startMatchTime;
			MatchDurationInSecond = matchDurationInSecond;
			MatchType = matchType;
		}
	}

	public class TakeSeatGameAction :
		AbstractGameAction
	{
		public readonly int SeatNo;
		public readonly SeatData Data;
		public readonly int State;

		/// <summary>
		/// Passes the shared fields to the base with the fixed code "B" and keeps the seat number,
		/// seat data and state as given.
		/// </summary>
		public TakeSeatGameAction(
			int id,
			bool isFakeAction,
			string tableNo,
			string matchNo,
			int causedSeatNo,
			DateTime actionTime,
			int seatNo,
			SeatData seatData,
			int state) : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "B")
		{
			this.SeatNo = seatNo;
			this.Data = seatData;
			this.State = state;
		}
	}
}
