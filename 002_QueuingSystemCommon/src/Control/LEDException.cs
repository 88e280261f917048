/*
 * Serializable exception type whose constructors pass the message and inner exception straight to
 * the base Exception.
 */
using System;

namespace QueuingSystem.Common.Control
{
    [Serializable]
    public class LEDException : Exception
    {
        public LEDException() { }

        public LEDException(string message) : base(message) { }

        public LEDException(string message, Exception inner) : base(message, inner) { }

    }
}
