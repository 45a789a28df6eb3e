namespace allalor.localization.driver.configuration
{
	/// <summary>
	/// Represents a configuration for the localization driver.
	/// </summary>
	public class LocalizationDriverConfiguration
	{
		/// <summary>
		/// Gets or sets a value indicating whether the driver should search for a single localization file (data binary),
		/// rather than for separate section files.
		/// </summary>
		/// <value>
		///   <c>true</c> if strings are in singe file; otherwise, <c>false</c>.
		/// </value>
		public bool SingleFileMode = false;

		/// <summary>
		/// Gets or sets the base resource path.
		/// </summary>
		/// <value>
		/// The base resource path.
		/// </value>
		public string BaseResourcePath = "Localization";
		
		/// <summary>
		/// Gets the default configuration instance.
		/// </summary>
		public static readonly LocalizationDriverConfiguration Default = new LocalizationDriverConfiguration();
		
		#region Construction
		
		/// <summary>
		/// Protected so instances come from Default or from subclasses.
		/// </summary>
		protected LocalizationDriverConfiguration()
		{
		
		}
		#endregion
	}
}
