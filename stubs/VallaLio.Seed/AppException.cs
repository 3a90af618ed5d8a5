// Stand-in for the VallaLio.Seed framework: the exception the services wrap their errors in.
using System;

namespace VallaLio.Seed.ExceptionHandling
{
    public class AppException : Exception
    {
        public AppException(string message) : base(message)
        {
        }
    }
}
