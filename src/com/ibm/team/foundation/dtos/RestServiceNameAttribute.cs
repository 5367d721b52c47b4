/*
 * Defines an attribute carrying a service name and an optional method name, both set once in a
 * constructor and exposed through read-only properties.
 */
using System;

namespace com.ibm.team.foundation.dtos
{
    public class RestServiceNameAttribute : Attribute
    {
        private readonly string name;
        private readonly string methodName;

        public RestServiceNameAttribute(string name)
        {
            this.name = name;
            // With this constructor MethodName stays null, so code reading the attribute can tell
            // that no method name was given.
            this.methodName = null;
        }

        public RestServiceNameAttribute(string serviceName, string methodName)
        {
            this.name = serviceName;
            this.methodName = methodName;
        }

        public string Name
        {
            get { return this.name; }
        }

        public string MethodName
        {
            get { return this.methodName; }
        }
    }
}
