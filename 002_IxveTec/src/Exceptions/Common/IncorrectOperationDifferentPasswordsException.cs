/*
 * Exception with no message or data of its own; it only tells a case apart by type.
 */
using System;

namespace IxveTec.Exceptions.Common
{
    public class IncorrectOperationDifferentPasswordsException : Exception
    {
        public IncorrectOperationDifferentPasswordsException()
        {}
    }
}
