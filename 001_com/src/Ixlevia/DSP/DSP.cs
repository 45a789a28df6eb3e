/*
 * A Response callback signature and two-value enums for authentication mode and environment.
 */
namespace Ixlevia.DSP {
	using System.Xml.Schema;
	using HTTP;

	public delegate void Callback(Response res);

	public enum DspAuthentification {
			HMAC,
			Token
	};

	public enum DspEnvionrment {
		UAT,
		Production
	};
}
