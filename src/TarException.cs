/*
 * Defines an exception type that carries only a message, which it passes to the base Exception.
 */
using System;

namespace Myapp
{
        public class TarException : Exception
        {
                /// <summary>
                /// Constructor.
                /// </summary>
                /// <param name="message">Exception message.</param>

                public TarException(string message)
                    : base(message)
                {
                }
        }
}
