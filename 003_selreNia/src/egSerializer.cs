using System;
using System.IO;
using System.Xml.Serialization;

namespace selreNia
{
	/// <summary>
	/// Zusammenfassung für egSerializer.
	/// </summary>
	public class egSerializer
	{
		private XmlSerializer m_Serializer;
		private object m_Object;
		private Type m_Type;
		/// <summary>
		/// The serializer is built from the runtime type of o, so Load can only read XML of that
		/// same type.
		/// </summary>
		public egSerializer(object o)
		{
			m_Object = o;
			m_Type   = m_Object.GetType();
			m_Serializer = new XmlSerializer(m_Type);
		}
		/// <summary>
		/// Objekt in eine Datei schreiben
		/// </summary>
		public bool Save(string sFileName)
		{
			// Any failure yields false, and the exception is lost; the stream is closed either way.
			try
			{
				using (FileStream fs = new FileStream(sFileName, FileMode.Create))
				{
					m_Serializer.Serialize(fs, m_Object);
					fs.Close();
				}
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// Objekt aus einer Datei laden
		/// </summary>
		public bool Load(string sFileName)
		{
			try
			{
				if(File.Exists(sFileName))
				{
					using (FileStream fs = new FileStream(sFileName, FileMode.Open))
					{
						// Replaces the wrapped object; callers must read SerObject afterwards, as the
						// instance passed in is not updated.
						m_Object = m_Serializer.Deserialize(fs);
						fs.Close();
					}
					return true;
				}
				else return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public object SerObject { get { return m_Object; } }
	}
}
