using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Constants
{
	/// <summary>
	/// Defines a set of error constants.
	/// </summary>
	/// <remarks>
	/// This class defines constants of IError.
	/// </remarks>
	static class ErrorConstants
	{
		/// <summary>
		/// Represents no error.
		/// </summary>
		/// <remarks>This should not be used in general.</remarks>
		public static readonly IError None = new Error(CommonError.Domain, 0);

		/// <summary>
		/// Represents an unknown error.
		/// </summary>
		public static readonly IError UnspecifiedError = new Error(CommonError.Domain, 1);

		/// <summary>
		/// Same as UnspecifiedError.
		/// </summary>
		public static readonly IError UndefinedError = UnspecifiedError;

		/// <summary>
		/// Represents an error that no device is able to connect.
		/// </summary>
		public static readonly IError ConnectionError = new Error(CommonError.Domain, 2);
	}
}
