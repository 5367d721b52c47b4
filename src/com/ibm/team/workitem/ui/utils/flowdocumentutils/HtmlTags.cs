/*
 * Provides HTML tag names, tag delimiter characters and a prefix string as constants, for matching
 * and building tags in text. WhiteListedTags and the named string constants list the same
 * lowercase names in the same order. Nothing ties the two together, so adding or renaming a tag
 * means editing both.
 */
namespace com.ibm.team.workitem.ui.utils.flowdocumentutils
{
    class HtmlTags
    {

        /// <summary>
        /// Every entry is a bare lowercase name without angle brackets. An exact ordinal lookup
        /// therefore finds "table" but not "TABLE" or "&lt;table&gt;".
        /// </summary>
        public static string[] WhiteListedTags = {
            "ol", "li", "h1", "h2", "h3", "h4", "h5", "h6", "ul", "table", "tbody", "thead", "tr", "td", "th", "caption", "u", "address", "strike", "del", "s", "underline", "tfoot", "html", "body", "div", "form", "pre", "blockquote", "center", "cite", "p", "nsrtitle", "textarea", "dd", "dl", "dt", "tt", "dir", "menu", "img", "style", "meta", "head", "title", "script", "i", "italic", "em", "b", "bold", "strong", "dfn"
        };

        /// <summary>
        /// The array above repeats these values as literals rather than referring to these
        /// constants. Because they are const, their values are copied into the code that uses them,
        /// so changing one only takes effect after that code is rebuilt.
        /// </summary>
        public const string ol = "ol";
        public const string li = "li";
        public const string h1 = "h1";
        public const string h2 = "h2";
        public const string h3 = "h3";
        public const string h4 = "h4";
        public const string h5 = "h5";
        public const string h6 = "h6";
        public const string ul = "ul";
        public const string table = "table";
        public const string tbody = "tbody";
        public const string thead = "thead";
        public const string tr = "tr";
        public const string td = "td";
        public const string th = "th";
        public const string caption = "caption";
        public const string u = "u";
        public const string address = "address";
        public const string strike = "strike";
        public const string del = "del";
        public const string s = "s";
        public const string underline = "underline";
        public const string tfoot = "tfoot";
        public const string html = "html";
        public const string body = "body";
        public const string div = "div";
        public const string form = "form";
        public const string pre = "pre";
        public const string blockquote = "blockquote";
        public const string center = "center";
        public const string cite = "cite";
        public const string p = "p";
        public const string nsrtitle = "nsrtitle";
        public const string textarea = "textarea";
        public const string dd = "dd";
        public const string dl = "dl";
        public const string dt = "dt";
        public const string tt = "tt";
        public const string dir = "dir";
        public const string menu = "menu";
        public const string img = "img";
        public const string style = "style";
        public const string meta = "meta";
        public const string head = "head";
        public const string title = "title";
        public const string script = "script";

        /// <summary>
        /// These are the inline emphasis names, including both "b" and "bold" and both "i" and
        /// "italic".
        /// </summary>
        public const string i = "i";
        public const string italic = "italic";
        public const string em = "em";
        public const string b = "b";
        public const string bold = "bold";
        public const string strong = "strong";
        public const string dfn = "dfn";


        public const char STARTTAG = '<';
        public const char ENDTAG = '>';
        public const char FORWARDSLAH = '/';
        /// <summary>
        /// These aliases share the values of the constants above, so OpeningToken is always '&lt;'
        /// as long as STARTTAG is.
        /// </summary>
        public const char OpeningToken = STARTTAG;
        public const char ClosingToken = ENDTAG;
        public const char TagCloseSlash = FORWARDSLAH;

        /// <summary>
        /// Unlike the tag constants, this value contains a colon and does not appear in
        /// WhiteListedTags.
        /// </summary>
        public const string ERT = "rtc:";

    }
}
