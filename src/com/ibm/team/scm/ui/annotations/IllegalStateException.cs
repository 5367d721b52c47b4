/*
 * Exception with an optional message and no state beyond System.Exception.
 */
using System;
namespace com.ibm.team.scm.ui.annotations
{
    class IllegalStateException : Exception
    {
        public IllegalStateException(String message) : base(message) { }

        public IllegalStateException() : base() { }
    }
}
