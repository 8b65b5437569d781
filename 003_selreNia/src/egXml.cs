using System.Xml;

namespace selreNia
{
	/// <summary>
	/// this class works as an abstract DataSource - egXml
	/// </summary>
	public class egXml
	{
		private XmlDocument m_doc;
		private string sTest;
		public string aaa { get { return sTest; } set { sTest = value; }}

		#region Constructors
		public egXml()
		{
			m_doc = new XmlDocument();
		}
		#endregion

		#region Load and Save

		/// <summary>
		/// Saves the current in-memory document, which starts out empty.
		/// </summary>
		public void Save(string sFileName)
		{
			m_doc.Save(sFileName);
		}
		#endregion
	}
}
