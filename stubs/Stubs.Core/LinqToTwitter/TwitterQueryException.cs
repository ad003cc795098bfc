// Stand-in for LinqToTwitter 4.x: the exception for an error answered by the Twitter API.
using System;
using System.Net;

namespace LinqToTwitter
{
    public class TwitterQueryException : Exception
    {
        public TwitterQueryException(string message) : base(message)
        {
        }

        public HttpStatusCode StatusCode { get; set; }
    }
}
