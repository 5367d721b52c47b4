/*
 * Builds the SecurityProtocolType used for connections. It starts from the protocols set in
 * ServicePointManager when the singleton was created. It then adds TLS 1.1 and TLS 1.2 when the
 * running framework defines them and the preference provider enables them. The Tls11 and Tls12
 * enum members are looked up by reflection once, so the code still runs on frameworks that lack
 * them.
 */
namespace com.ibm.team.foundation.core.utils
{
    using System;
    using System.Net;
    using System.Reflection;

    using com.ibm.team.foundation.core.preferences;
    using com.ibm.team.RTC.NET.diagnostic;

    public class SecurityManager
    {
        private const String TLS_11 = "Tls11";
        private const String TLS_12 = "Tls12";

        private static SecurityManager instance;

        public static SecurityManager Instance
        {
            get
            {
                // The lock makes concurrent first callers share a single instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new SecurityManager();
                    }
                }
                return instance;
            }
        }

        private FieldInfo tls11Field = null;
        private FieldInfo tls12Field = null;

        private int tls11Value = 0;
        private int tls12Value = 0;

        private SecurityProtocolType tls12Protocol;

        private SecurityManager()
        {
            try
            {
                Type protocolTypeType = typeof(SecurityProtocolType);
                this.tls11Field = protocolTypeType.GetField(TLS_11);
                if (this.tls11Field != null)
                {
                    // Only the numeric flag value is kept, so it can be ORed in later without
                    // naming the member at compile time.
                    tls11Value = (int)this.tls11Field.GetValue(protocolTypeType);
                }

                this.tls12Field = protocolTypeType.GetField(TLS_12);
                if (this.tls12Field != null)
                {
                    tls12Value = (int)this.tls12Field.GetValue(protocolTypeType);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, ex);
            }
        }

        public bool IsTls11Supported { get { return (this.tls11Field != null); } }

        public bool IsTls12Supported { get { return (this.tls12Field != null); } }

        /// <summary>
        /// This field initializer runs when the instance is built, so later changes to
        /// ServicePointManager.SecurityProtocol are not seen by GetSecurityProtocol.
        /// </summary>
        private SecurityProtocolType defaultProtocol = ServicePointManager.SecurityProtocol;

        private static object lockClass = new object();

        public SecurityProtocolType GetSecurityProtocol(IPreferenceProvider preferenceProvider)
        {
            Type protocolTypeType = typeof(SecurityProtocolType);
            int value = (int)defaultProtocol;
            // Bits are only ever added. With a default of Tls (192) and both preferences on, value
            // becomes 192 | 768 | 3072 = 4032.
            if (this.IsTls11Supported && preferenceProvider.EnableTls11)
            {
                value |= tls11Value;
            }
            if (this.IsTls12Supported && preferenceProvider.EnableTls12)
            {
                value |= tls12Value;
            }

            // Enum.ToObject accepts any combination of flag bits, so the ORed value converts back
            // directly.
            return (SecurityProtocolType)(Enum.ToObject(protocolTypeType, value));
        }
    }
}
