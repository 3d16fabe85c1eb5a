/*
 * Domain error for a discipline without an assigned camera, carrying a readable error code, an
 * optional message for the user and an arbitrary payload. Each constructor passes its arguments to
 * the matching DomainExceptionBase constructor.
 */
using System;

namespace PritaRel.Domain.Exceptions
{
	public class DisciplineHasNoCameraException : DomainExceptionBase
	{
		/// <summary>
		/// Unlike the sibling exceptions, the code is a stored value set once per instance rather
		/// than an expression evaluated on each read.
		/// </summary>
		public override string ErrorCode { get; } = "No camera assigned";

		/// <inheritdoc />
		public DisciplineHasNoCameraException(string message, object payload = null) 
			: base(message, payload)
		{ }

		/// <inheritdoc />
		public DisciplineHasNoCameraException(string message, Exception innerException, object payload = null) 
			: base(message, innerException, payload)
		{
			Payload = payload;
		}

		/// <inheritdoc />
		public DisciplineHasNoCameraException(string message, string userMessage, object payload = null) 
			: base(message, userMessage, payload)
		{
			UserMessage = userMessage;
			Payload = payload;
		}

		/// <inheritdoc />
		public DisciplineHasNoCameraException(string message, Exception innerException, string userMessage, object payload = null) 
			: base(message, innerException, userMessage, payload)
		{
			UserMessage = userMessage;
			Payload = payload;
		}
	}
}
