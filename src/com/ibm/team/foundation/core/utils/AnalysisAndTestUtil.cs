namespace com.ibm.team.foundation.core.utils {
    /// <summary>
    /// Util methods for analysis & testing. 
    /// </summary>
    public class AnalysisAndTestUtil {
    }
}
