/*
 * Signals that the given user was not found, with a fixed Russian default message or one from the
 * caller.
 */
using System;

namespace IxveTec.Exceptions.Accounts
{
    public class UserNotFoundException : Exception
    {
        public UserNotFoundException() : base("Указанный пользователь не найден")
        { }

        public UserNotFoundException(string message) : base(message)
        { }
    }
}
