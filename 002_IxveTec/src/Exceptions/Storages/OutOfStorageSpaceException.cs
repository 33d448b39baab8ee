/*
 * Signals that the storage has run out of free space, with a fixed Russian message.
 */
using System;

namespace IxveTec.Exceptions.Storages
{
    public class OutOfStorageSpaceException:Exception
    {
        public OutOfStorageSpaceException()
            :base("Исчерпано свободное прространство хранилища")
        {

        }
    }
}
