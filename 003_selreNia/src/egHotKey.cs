/*
 * Recognises a two-key sequence typed within a short time. Key stores the first character and
 * restarts a 100 ms timer whose ticks raise a counter on a thread-pool thread. A second character
 * that arrives before the counter passes TIME_LIMIT completes the pair. UpperCase2HotKey
 * separately derives a key string from a name's capital letters.
 */
using System.Timers;
namespace selreNia
{
	public class egHotKey
	{
        /// <summary>
        /// The limit counts timer ticks, not seconds, so a second key is accepted for roughly 500
        /// to 600 ms.
        /// </summary>
        private const int TIME_LIMIT = 5;
		private char m_FirstKey = '\0';
		private char m_SecondKey = '\0';
		private bool m_DoubleHotKey = false;
		private System.Timers.Timer m_KeyTimer = null;
		private int m_TimeCounter = 0;

		public egHotKey()
		{
			m_DoubleHotKey = false;
			m_FirstKey = '\0';
			m_SecondKey = '\0';
			m_TimeCounter = 0;
			m_KeyTimer = new System.Timers.Timer();
			m_KeyTimer.Interval = 100;
			m_KeyTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
		}


		/// <summary>
		/// Runs on a thread-pool thread, so the counter is incremented atomically and a reset in Key
		/// is not lost.
		/// </summary>
		protected void OnTimer(object sender, ElapsedEventArgs e)
		{
			System.Threading.Interlocked.Increment(ref m_TimeCounter);
		}
	
		public void Key(char key)
		{

			// After a completed pair, m_DoubleHotKey is true, so the next key always starts a new
			// sequence instead of extending the pair.
			if ((m_DoubleHotKey == false) & (m_FirstKey != '\0') & (m_TimeCounter <= TIME_LIMIT))
			{
				m_SecondKey = key;
				m_DoubleHotKey = true;
				m_KeyTimer.Stop();
			}
			else
			{
				// A late second key becomes the new first key, and the counter restarts from zero.
				m_DoubleHotKey = false;
				m_FirstKey = key;
				m_SecondKey = '\0';
				m_TimeCounter = 0;
				m_KeyTimer.Stop();
				m_KeyTimer.Start();
			}
		}

		public bool DoubleHotKey { get { return m_DoubleHotKey; } }
		/// <summary>
		/// FirstKey and SecondKey read '\0' until a pair is complete.
		/// </summary>
		public char FirstKey { get { return (m_DoubleHotKey == true ? m_FirstKey : '\0'); } }
		public char SecondKey { get { return (m_DoubleHotKey == true ? m_SecondKey : '\0'); } }

		public static string UpperCase2HotKey(string sName, int iUpperLimit)
		{
			char[] sUpper = sName.ToCharArray();
			string sHot = "";
			foreach (char c in sUpper)
			{
				// The range 65 to 90 keeps only ASCII 'A' to 'Z', so "My Big App" with a limit of
				// 2 gives "MB", and a limit of 0 or below keeps all capitals.
				if (c >= 65 && c <= 90)
				{
					sHot = sHot + c;
				}
				if (iUpperLimit > 0 && sHot.Length == iUpperLimit)	return sHot;
			}	
			return sHot;		
		}	
	}
}
