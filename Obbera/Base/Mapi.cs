/*
 * Sends mail through Simple MAPI. Both public entry points hand Send a file list, and Send copies
 * the recipient and file descriptors into unmanaged memory, calls MAPISendMail and frees that
 * memory whether or not the call throws. Attachment mail may prompt for a logon and shows the
 * compose dialog; mailto only shows the dialog.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Obbera.Base.Mapi
{
	/// <summary>Mail through Simple MAPI (MAPISendMail of mapi32.dll), shown to the user before it is sent.</summary>
	public class Mapi
	{
		private const uint MAPI_LOGON_UI = 0x1;
		private const uint MAPI_DIALOG = 0x8;
		private const uint MAPI_TO = 1;

		[StructLayout(LayoutKind.Sequential)]
		private class MapiMessage
		{
			public uint ulReserved;
			[MarshalAs(UnmanagedType.LPStr)] public string lpszSubject, lpszNoteText, lpszMessageType, lpszDateReceived, lpszConversationID;
			public uint flFlags;
			public IntPtr lpOriginator;
			public uint nRecipCount;
			public IntPtr lpRecips;
			public uint nFileCount;
			public IntPtr lpFiles;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MapiRecipDesc
		{
			public uint ulReserved, ulRecipClass;
			[MarshalAs(UnmanagedType.LPStr)] public string lpszName, lpszAddress;
			public uint ulEIDSize;
			public IntPtr lpEntryID;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MapiFileDesc
		{
			public uint ulReserved, flFlags, nPosition;
			[MarshalAs(UnmanagedType.LPStr)] public string lpszPathName, lpszFileName;
			public IntPtr lpFileType;
		}

		[DllImport("mapi32.dll")]
		private static extern uint MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, uint flags, uint reserved);

		/// <summary>Opens the mail dialog with the mail filled in; 0 = sent, 1 = user abort, else a MAPI error.</summary>
		public static int SendSimpleMail(IntPtr owner, string to, string subject, string body, params string[] attachments)
		{
			// uint.MaxValue is -1 to MAPI, meaning the attachment is not placed at a position in
			// the body. The display name is the file name without its folder.
			MapiFileDesc[] files = Array.ConvertAll(attachments, a => new MapiFileDesc { nPosition = uint.MaxValue, lpszPathName = a, lpszFileName = Path.GetFileName(a) });
			return Send(owner, to, subject, body, files, MAPI_LOGON_UI | MAPI_DIALOG);
		}

		/// <summary>Opens a new mail to the address; false if that failed.</summary>
		public static bool mailto(string address)
		{
			return Send(IntPtr.Zero, address, null, null, new MapiFileDesc[0], MAPI_DIALOG) == 0;
		}

		private static int Send(IntPtr owner, string to, string subject, string body, MapiFileDesc[] files, uint flags)
		{
			MapiMessage message = new MapiMessage { lpszSubject = subject, lpszNoteText = body, nRecipCount = 1, nFileCount = (uint)files.Length };
			// Exactly one To recipient, matching nRecipCount = 1. The address carries the SMTP:
			// address type prefix while the name stays bare.
			message.lpRecips = ToNative(new[] { new MapiRecipDesc { ulRecipClass = MAPI_TO, lpszName = to, lpszAddress = "SMTP:" + to } });
			message.lpFiles = ToNative(files);
			try
			{
				return (int)MAPISendMail(IntPtr.Zero, owner, message, flags, 0);
			}
			finally
			{
				// Runs even when MAPISendMail throws. The counts must match what ToNative
				// allocated: 1 recipient and files.Length files.
				Free<MapiRecipDesc>(message.lpRecips, 1);
				Free<MapiFileDesc>(message.lpFiles, files.Length);
			}
		}

		private static IntPtr ToNative<T>(T[] items)
		{
			// An empty array gets no block, so lpFiles stays a null pointer with nFileCount 0, and
			// Free then destroys no element.
			if (items.Length == 0)
				return IntPtr.Zero;
			int size = Marshal.SizeOf(typeof(T));
			IntPtr p = Marshal.AllocHGlobal(size * items.Length);
			for (int i = 0; i < items.Length; i++)
				Marshal.StructureToPtr(items[i], p + i * size, false);
			return p;
		}

		private static void Free<T>(IntPtr p, int count)
		{
			int size = Marshal.SizeOf(typeof(T));
			// DestroyStructure releases the strings that StructureToPtr allocated for each
			// element, before the block itself is freed.
			for (int i = 0; i < count; i++)
				Marshal.DestroyStructure(p + i * size, typeof(T));
			Marshal.FreeHGlobal(p);
		}
	}
}
