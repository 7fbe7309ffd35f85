/*
 * Prints an exception's message and stack trace to the console for every catch block in this
 * library.
 */
using System;

namespace SqliteDb
{
    class SqliteTrace
    {
        public static void trace(Exception ex)
        {
            Console.WriteLine(ex.Message);
            Console.WriteLine(ex.StackTrace);
        }
    }
}
