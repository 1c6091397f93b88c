using System;
using System.Runtime.Serialization;


namespace Nordevia.DiagSuite.Services
{
	/// <summary>
	///   Abstracts internal Nordevia Diagnostic Suite faults from the
	///   client.
	/// </summary>
	/// <remarks>
	///   Passing exceptions to the client is generally bad legacy
	///   development practice, but given the subject of our clients
	///   (sophisticated software developers and system integrators
	///   working with our products), and the paucity of information
	///   returned by WCF (literally, "The fault occurred"), we
	///   considered this pattern the best way to give developers
	///   meaningful information which they can use to identify and
	///   resolve encountered problems.
	/// </remarks>
	[DataContract]
	public class DiagnosticSuiteFault
	{
		/// <summary>
		///   Gets or sets the <see cref="Exception"/> message.
		/// </summary>
		[DataMember]
		public string Message
		{
			get;
			set;
		}

		/// <summary>
		///   Gets or sets the <see cref="Exception"/> stack trace.
		/// </summary>
		[DataMember]
		public string StackTrace
		{
			get;
			set;
		}

		/// <summary>
		///   Creates a new instance of <see cref="DiagnosticSuiteFault"/>.
		/// </summary>
		/// <param name="exception">
		///   The full <see cref="Exception"/>, with message and stack
		///   trace, that will be abstracted by this fault.
		/// </param>
		public DiagnosticSuiteFault( Exception exception )
		{
			// Copies only the message and stack trace, not the exception type or inner exceptions,
			// so anything a client learns about the cause has to be in these two strings. A null
			// exception throws here, before any fault exists.
			Message = exception.Message;
			// StackTrace is null for an exception that was constructed but never thrown, so
			// clients must accept a null value.
			StackTrace = exception.StackTrace;
		}
	}
}
