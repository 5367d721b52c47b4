using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using com.ibm.team.msscci.util;

using com.ibm.team.msscci.common.@internal;

namespace com.ibm.team.msscci
{
    /// <summary>
    /// This interface is only used for DCOM, to get the instance of IJazzScmScci.
    /// </summary>
    [ComVisible(true)]
    [Guid("4F461043-D21A-496F-8AA3-1CDD0E9EBFC1")]
    public interface IJazzScmScciFactory
    {
        /// <summary>
        /// This method is called when a Visual Studio instance is launched, 
        /// then it looks for a Jazz SCM SCCI Provider instance by calling IJazzScmScciFactor.GetJazzScmScciProvider.
        /// If a Jazz SCM SCCI Provider instance is available for calling, this  
        /// instance will be returned  directly, and one communication trace technical 
        /// key-value pair will be added to this Jazz SCM SCCI Provider instance. If all Jazz SCM SCCI Provider instances
        /// are occupied, IJazzScmScciFactor will create a new Jazz SCM SCCI Provider Instance and add one 
        /// communication trace technical key-value pair to it.
        /// 
        /// Microsoft call IJazzScmScciFactor.GetJazzScmScciProvider method to startup the SCSI Plugin Provider. 
        /// Each instance of Source Control application only calls this method at its initialization step. 
        /// 
        /// Parameters: 
        ///     callerName: Short name of the calling application user interface. The name is usually up to eight characters long, with no extension. (length &lt;= 8)
        ///     index: Gets or sets index of the newly generated jazz scmscci provider
        /// 
        /// NOTE: the returned instance must be not null.
        /// </summary>
        IJazzScmScci GetJazzScmScciProvider(
            String callerName,
            out int index);

        /// <summary>
        /// Return the specific instance according to given uniqueKey. This interface
        /// is called by Visual Studio Plugin only! This interface is a custom interface,
        /// not defined by Microsoft.
        /// </summary>
        IJazzScmScci GetInstance(
            int uniqueKey);
    }
}
