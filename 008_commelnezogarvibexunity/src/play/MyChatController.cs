/*
 * Appends each submitted chat line, prefixed by a colored local timestamp, to a capped log shown
 * in the output text, then clears and refocuses the input.
 */
using com.melnezo.garvibex.core.share.extensions;

using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
	public class MyChatController :
		MonoBehaviour
	{
		public TMP_InputField TMP_ChatInput;
		public TMP_Text TMP_ChatOutput;
		public int MaxChat = 100;

		private List<string> _chats = new List<string>();
		private StringBuilder _sb = new StringBuilder();

		private void OnEnable()
		{
			TMP_ChatInput.onSubmit.AddListener(AddToChatOutput);
		}

		private void OnDisable()
		{
			TMP_ChatInput.onSubmit.RemoveListener(AddToChatOutput);
		}

		private void AddToChatOutput(string newText)
		{
			if (string.IsNullOrEmpty(newText))
			{
				return;
			}

			var _newText = "[<#FFFF80>{0}</color>] {1}\n".FormatWith(DateTime.Now.ToString("HH:mm:ss"), newText);

			// With MaxChat 2 and two lines stored, the oldest line is cut from both the list and
			// the builder's front. Its length matches the builder's prefix because lines were
			// appended in order. A MaxChat of zero or less never trims.
			if (_chats.Count >= MaxChat && MaxChat > 0)
			{
				var _oldText = _chats[0];
				_chats.RemoveAt(0);
				_sb = _sb.Remove(0, _oldText.Length);
			}
			_chats.Add(_newText);
			_sb.Append(_newText);

			TMP_ChatOutput.text = _sb.ToString();
			TMP_ChatInput.text = string.Empty;
			TMP_ChatInput.ActivateInputField();
		}
	}
}
