/*
 * Signals wrong input data, with a fixed Russian default message, a caller's message, or a message
 * plus the names of the offending parameters.
 */
using System;
using System.Collections.Generic;

namespace IxveTec.Exceptions.Common
{
    public class IncorrectOperationParametersException : Exception
    {

        public const string MESSAGE = "Указаны неправильные входные данные";
        /// <summary>
        /// Null unless the three-argument constructor is used.
        /// </summary>
        public List<String> Parameters { private set; get; }
        public IncorrectOperationParametersException() : base(MESSAGE)
        {}

        public IncorrectOperationParametersException(string message) : base(message)
        {}

        public IncorrectOperationParametersException(string message, List<string> parameters) : base(message)
        {
            Parameters = parameters;
        }
    }
}
