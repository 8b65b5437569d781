/*
 * Registers system-wide hotkeys for one window handle and keeps the ids of successful
 * registrations. Register turns the modifier booleans into KeyModifiers flags, takes the lowest
 * free id from 100 up and records the id only when the registration succeeds. The ids can then be
 * unregistered one at a time or together, and the finalizer releases any that remain.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace selreNia
{
	public class egSystemHotKey
	{
		private IntPtr m_hWindow;
		/// <summary>
		/// Holds the boxed int ids of registrations that succeeded.
		/// </summary>
		private ArrayList m_KeyId;

		#region HotKey class

		public class HotKey
		{
			public Keys Key;
			public bool Ctrl   = false;
			public bool Shift  = false;
			public bool Alt    = false;
			public bool Windows = false;

			public HotKey(Keys nKey, bool nAlt, bool nCtrl, bool nShift, bool nWindows)
			{
				Key    = nKey;
				Alt    = nAlt;
				Ctrl   = nCtrl;
				Shift  = nShift;
				Windows = nWindows;
			}
			public HotKey(HotKey hk)
				: this(hk.Key, hk.Alt, hk.Ctrl, hk.Shift, hk.Windows) { }
			public HotKey()
				: this(Keys.None, false, false, false, false) { }
		}
		#endregion

		#region Constructors/Destructors

		public egSystemHotKey(IntPtr hWindow)
		{
			m_hWindow = hWindow;
			m_KeyId = new ArrayList();
		}
		~egSystemHotKey()
		{
			UnregisterHotKeys();
		}
		#endregion

		#region UnregisterHotKeys
		public void UnregisterHotKeys()
		{
			foreach(int intKeyId in m_KeyId)
				Win32.UnregisterHotKey(m_hWindow, intKeyId);
			m_KeyId.Clear();
		}

		public void UnregisterHotKey(int intKeyId)
		{
			Win32.UnregisterHotKey(m_hWindow, intKeyId);
			// An id that is not tracked leaves the list unchanged, but the native call is still
			// made.
			m_KeyId.Remove(intKeyId);
		}
		#endregion

		#region RegisterHotKey
		public IntPtr WindowHandle { get { return m_hWindow; } }

		#region Register HotKey
		public int Register(HotKey hk)
		{
			// The flags are passed as Ctrl, Shift, Alt, which matches this overload's parameter
			// order, not the Alt, Ctrl, Shift order of the HotKey constructor.
			return Register(hk.Key, hk.Ctrl, hk.Shift, hk.Alt, hk.Windows);
		}

		public int Register(Keys hotKey, bool bCtrl, bool bShift, bool bAlt, bool bWindows)
		{
			// If ids 100 and 101 are held and 100 is then released, the next registration gets 100
			// again.
			int intKeyId;
			Win32.KeyModifiers km = Win32.KeyModifiers.None;
			if(bCtrl)    km |= Win32.KeyModifiers.Control;
			if(bShift)   km |= Win32.KeyModifiers.Shift;
			if(bAlt)     km |= Win32.KeyModifiers.Alt;
			if(bWindows) km |= Win32.KeyModifiers.Windows;
			// Ids start at 100; the first one not held is taken, so no id is held twice.
			intKeyId = 100;
			while (m_KeyId.Contains(intKeyId)) intKeyId++;
			// A failed registration returns -1 and records no id.
			if(Win32.RegisterHotKey(m_hWindow, intKeyId, km, hotKey))
			{
				m_KeyId.Add(intKeyId);
				return intKeyId;
			}
			else return -1;
		}

		#endregion


		#endregion
	}
}
