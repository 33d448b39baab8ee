/*
 * Signals that the given book was not found, using the fixed DEFAULT_TEXT message.
 */
using System;

namespace IxveTec.Exceptions
{
    public class BookNotFoundException : Exception
    {
        public const String DEFAULT_TEXT = "Указанная книга не найдена!";
        public BookNotFoundException() : base(DEFAULT_TEXT)
        {
        }
    }
}
