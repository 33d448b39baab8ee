/*
 * Reports a failed internal database initialization, wrapping the cause;
 * BasicDatabaseSqliteProvider throws it from OnInitDatabaseFailed.
 */
using System;

namespace IxveTec.Exceptions.Database
{
    public class DatabaseInitializationException : Exception
    {
        public DatabaseInitializationException(Exception innerException = null)
            : base("Ошибка инициализации внутренней БД!", innerException)
        {}
    }
}
