/*
 * Base message with an optional id and a creation time taken from the local clock when it is
 * constructed; both stay fixed afterwards.
 */
using System;

namespace IxveTec.Models.Messages
{
    public class BaseMessageModel
    {
        public string Id { get; private set; }

        public DateTimeOffset CreatedOn { get; private set; }

        public BaseMessageModel(string id)
        {
            Id = id;
            CreatedOn = DateTimeOffset.Now;
        }

        public BaseMessageModel() : this(null)
        { }
    }
}
