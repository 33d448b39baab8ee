/*
 * Signals an unsupported book format with the fixed TEXT message, optionally wrapping the
 * exception that revealed it.
 */
using System;

namespace IxveTec.Exceptions.Content
{
    public class BookFormatException : Exception
    {
        public const String TEXT = "Неподдерживаемый формат книги";
        public BookFormatException() : base(TEXT)
        {
        }
        public BookFormatException(Exception exception) : base(TEXT, exception)
        {
        }
    }
}
