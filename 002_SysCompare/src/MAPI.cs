using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace SysCompare
{
	/// <summary>
	/// Opens a new message in the user's mail program through Simple MAPI (MAPISendMail in
	/// mapi32.dll), with recipients and attachments filled in.
	/// </summary>
	internal class MAPI
	{
		private const int MAPI_TO = 1;
		private const int MAPI_LOGON_UI = 0x1;
		private const int MAPI_DIALOG = 0x8;
		private readonly List<MapiRecipDesc> recipients = new List<MapiRecipDesc>();
		private readonly List<MapiFileDesc> attachments = new List<MapiFileDesc>();

		/// <summary>
		/// Adds a To recipient.
		/// </summary>
		public bool AddRecipientTo(string email)
		{
			recipients.Add(new MapiRecipDesc { recipClass = MAPI_TO, name = email });
			return true;
		}

		/// <summary>
		/// Attaches a file by its path.
		/// </summary>
		public void AddAttachment(string path)
		{
			attachments.Add(new MapiFileDesc { position = -1, path = path, name = Path.GetFileName(path) });
		}

		/// <summary>
		/// Shows the mail program's compose window with the message; returns the MAPI result code
		/// (0 sent, 1 cancelled by the user).
		/// </summary>
		public int SendMailPopup(string subject, string body)
		{
			MapiMessage message = new MapiMessage { subject = subject, noteText = body };
			message.recips = ToArray(recipients, out message.recipCount);
			message.files = ToArray(attachments, out message.fileCount);
			try
			{
				int result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
				FileHandler.WriteToDebugFile("MAPISendMail returned " + result);
				return result;
			}
			finally
			{
				Free<MapiRecipDesc>(message.recips, recipients.Count);
				Free<MapiFileDesc>(message.files, attachments.Count);
			}
		}

		/// <summary>
		/// Copies the structs into one unmanaged array (IntPtr.Zero when empty).
		/// </summary>
		private static IntPtr ToArray<T>(List<T> items, out int count)
		{
			count = items.Count;
			if (count == 0)
				return IntPtr.Zero;
			int size = Marshal.SizeOf(typeof(T));
			IntPtr array = Marshal.AllocHGlobal(size * count);
			for (int i = 0; i < count; i++)
				Marshal.StructureToPtr(items[i], array + i * size, false);
			return array;
		}

		/// <summary>
		/// Frees an array made by ToArray, with the strings its structs hold.
		/// </summary>
		private static void Free<T>(IntPtr array, int count)
		{
			if (array == IntPtr.Zero)
				return;
			int size = Marshal.SizeOf(typeof(T));
			for (int i = 0; i < count; i++)
				Marshal.DestroyStructure(array + i * size, typeof(T));
			Marshal.FreeHGlobal(array);
		}

		[DllImport("mapi32.dll", CharSet = CharSet.Ansi)]
		private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

		/// <summary>
		/// Simple MAPI's message, recipient and file structs as mapi32 takes them.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private class MapiMessage
		{
			public int reserved;
			public string subject;
			public string noteText;
			public string messageType;
			public string dateReceived;
			public string conversationID;
			public int flags;
			public IntPtr originator;
			public int recipCount;
			public IntPtr recips;
			public int fileCount;
			public IntPtr files;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct MapiRecipDesc
		{
			public int reserved;
			public int recipClass;
			public string name;
			public string address;
			public int entryIDSize;
			public IntPtr entryID;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct MapiFileDesc
		{
			public int reserved;
			public int flags;
			public int position;
			public string path;
			public string name;
			public IntPtr fileType;
		}
	}
}
