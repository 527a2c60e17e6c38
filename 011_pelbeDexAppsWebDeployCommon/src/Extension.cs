namespace pelbeDex.Apps.WebDeploy.Common
{
	/// <summary>
	/// A file extension filter.
	/// </summary>
	public sealed class Extension
	{
		#region Private vars

		private string m_extension;

		#endregion

		/// <summary>
		/// The extension group filename extension  (i.e., "*.*", "*.jpg")
		/// </summary>
		public string FileExtension
		{
			// The value is kept exactly as given; no case or wildcard normalization is applied, so
			// "*.JPG" and "*.jpg" are different entries.
			get
			{
				return m_extension;
			}
			set
			{
				m_extension = value;
			}
		}

		/// <summary>
		/// The constructor used when instantiating from a database object.
		/// </summary>
		/// <param name="extRow">The database object.</param>
		public Extension(ConfigOptionsDataSet.ExtensionsRow extRow)
		{
			m_extension = extRow.Extension;
		}

		/// <summary>
		/// Selected rows carry the same Extension column as the full list, so both row types
		/// produce the same kind of object.
		/// </summary>
		public Extension(ConfigOptionsDataSet.SelectedExtensionsRow extRow)
		{
			m_extension = extRow.Extension;
		}

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="extension">The extension to set.</param>
		public Extension(string extension)
		{
			this.m_extension = extension;
		}

		/// <summary>
		/// Implementing the ToString property.
		/// </summary>
		/// <returns>The extension text.</returns>
		public override string ToString()
		{
			return m_extension;
		}

		/// <summary>
		/// A new instance with the same text, so the copy can be edited on its own; strings are
		/// immutable, so sharing the text is harmless.
		/// </summary>
		public Extension Copy()
		{
			return new Extension(this.FileExtension);
		}
	}
}
