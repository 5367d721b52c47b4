/*
 * Exception that records a URL, a consumer repository and an item URL; the two-argument
 * constructor stores an empty string as the item URL rather than null.
 */
using System;

namespace com.ibm.team.filesystem.client
{
    public class OslcLoginFailedException : Exception
    {
        public string URL { get; private set; }

        public string ConsumerRepo { get; private set; }

        public string itemURL { get; private set; }

        public OslcLoginFailedException(string url, string consumerRepo, string itemURL)
        {
            URL = url;
            ConsumerRepo = consumerRepo;
            this.itemURL = itemURL;
        }

        public OslcLoginFailedException(string url, string consumerRepo)
            : this(url, consumerRepo, string.Empty)
        {
        }
    }
}
