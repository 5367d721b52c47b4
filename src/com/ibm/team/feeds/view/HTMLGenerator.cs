/*
 * Builds an HTML page as a tree of controls, then writes it to a StringBuilder. A subclass
 * supplies createControl to add its controls under a root Composite or Document, and generateHead
 * to fill a dictionary of head markup. Each control adds itself to its parent's child list when it
 * is constructed, so the order of construction is the order of output. Rendering runs depth first
 * through appendTo. Each composite writes its opening tag, then each child through the per-child
 * appendTo(buffer, control) hook, then its closing tag.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using com.ibm.team.feeds.text;
using com.ibm.team.foundation.core.operationrunner;
namespace com.ibm.team.feeds.view{
	public abstract class HTMLGenerator {
		
		private PageInfo fInfo;
		
		/// <summary>
		/// Writes only the dictionary values, in the dictionary's enumeration order; the keys are
		/// not written to the buffer.
		/// </summary>
		public static void getHeadDefinitions(StringBuilder buffer, Dictionary<String, String> definitions){
			foreach(String d in definitions.Values){
				buffer.Append(d);
			}
		}
		
		public void generate(Dictionary<String, String> headDefinitions, StringBuilder buffer, PageInfo info) {
			this.generate(headDefinitions, buffer, info, null);
		}
		
		/// <summary>
		/// Renders the body into the caller's buffer under a plain Composite root, which writes no
		/// html, head or body tags. It then has generateHead fill the caller's dictionary, so the
		/// caller can merge head markup from several generators. fInfo is set first so that
		/// createControl can read it through getInfo.
		/// </summary>
		public void generate(Dictionary<String, String> headDefinitions, StringBuilder buffer, PageInfo info, IProgressMonitor monitor) {
			this.fInfo = info;
			Composite document = new Composite(null);
	 
			this.createControl(document, monitor);
			document.appendTo(buffer);
			this.generateHead(headDefinitions);
		}
	 
		public String generate(PageInfo info) {
				return this.generate(info, null);
		}
	 
		/// <summary>
		/// Produces a full page: the Document root writes the html and head prefix and asks
		/// generateHead for the head entries when it is rendered.
		/// </summary>
		public String generate(PageInfo info, IProgressMonitor monitor) {
			StringBuilder buffer = new StringBuilder();
			this.fInfo = info;
			Document document = new Document(this);
 
			this.createControl(document, monitor);
			document.appendTo(buffer);
			return buffer.ToString();
		}
		
		protected abstract void generateHead(Dictionary<String, String> dictionary);
		protected abstract void createControl(Composite composite);
		
		
		/// <summary>
		/// Forwards to the one-argument createControl and does not use the monitor.
		/// </summary>
		protected void createControl(HTMLGenerator.Composite composite, IProgressMonitor monitor) {
			this.createControl(composite);
		}
		
		public PageInfo getInfo() {
			return this.fInfo;
		}

		protected abstract class Control {
			
			private HTMLGenerator.Composite fParent;
			
			private String fClass;
		 
			/// <summary>
			/// Joining the parent's child list here is what places the control in the rendered
			/// tree; a control built with a null parent is written only if some other code calls
			/// its appendTo.
			/// </summary>
			public Control(HTMLGenerator.Composite parent) {
				this.fParent = parent;
				if (parent != null) {
					parent.addComponent(this);
				}
			}
		 
			public abstract void appendTo(StringBuilder buffer);
		 
			public abstract void appendTo(StringBuilder buffer, HTMLGenerator.Control control);
			
			public HTMLGenerator.Composite getParent() {
				return this.fParent;
			}
		 
			public void setParent(HTMLGenerator.Composite parent) {
				this.fParent = parent;
			}
			
			public void setCSSClass(String clazz) {
				this.fClass = clazz;
			}
			
			public String getCSSClass() {
				return this.fClass;
			}
			
		}
		
		/// <summary>
		/// Writes its string exactly as given, with no encoding.
		/// </summary>
		protected class Markup : HTMLGenerator.Control
		 {
			private string fMarkup;
		 
			public Markup(HTMLGenerator.Composite parent, String markup) : base(parent){
				this.fMarkup = markup;
			}
		 
			public override void appendTo(StringBuilder buffer){
				buffer.Append(this.fMarkup);
			}
		 
			/// <summary>
			/// Leaf controls have no children, so the per-child hook writes nothing.
			/// </summary>
			public override void appendTo(StringBuilder buffer, HTMLGenerator.Control control){
				
			}

			
		}
		
		protected class Label : HTMLGenerator.Control
		{
			private XMLString fText;
			private string fFont;
			private string fImgUrl;
			private int fHeight;
			
			/// <summary>
			/// The text is passed to XMLString.createFromXMLText and is later written back through
			/// getXMLText.
			/// </summary>
			public Label(HTMLGenerator.Composite parent, String text): this(parent, XMLString.createFromXMLText(text))
			{
				
			}
			
			public void setImage(string imgUrl){
				fImgUrl = imgUrl;
			}
			
			public void setImageHeight(int height){
				fHeight = height;
			}
			
			public Label(String text):this(null, text)
			{
				
			}
			
			public Label(HTMLGenerator.Composite parent, XMLString text):base(parent)
			{
				fText = text;
			}
			
			/// <summary>
			/// The image URL is HTML-encoded, but the text and the CSS class are written as they
			/// are. With no class and no font, the image and text are written bare. Otherwise both
			/// go inside a span.
			/// </summary>
			public override void appendTo(StringBuilder buffer){
				String img = "";
				if(fImgUrl != null){
					img = "<img src=\""+ WebUtility.HtmlEncode(fImgUrl) + "\"";
					if(fHeight > 0){
		       			img += " height=" + fHeight;
		       		}
		       		img += ">&nbsp;";
				}
				if(this.getCSSClass() == null && this.fFont == null){
					buffer.Append(img).Append(this.fText.getXMLText());
				} else {
					buffer.Append("<span ");
					if(this.getCSSClass() != null){
						buffer.Append("class=\"").Append(this.getCSSClass()).Append("\" ");
					} 
					if(this.fFont != null){
						buffer.Append("style=\"").Append(this.fFont).Append("\"");
					}
					buffer.Append(">").Append(img).Append(this.fText.getXMLText()).Append("</span>");
				}
			}
			
			/// <summary>
			/// Always sets fFont to a string, even an empty one, so any call makes appendTo use a
			/// span. A height of -1 leaves out the size. For example, ("Arial", 10, false, true)
			/// gives "font-family: Arial; font-size: 10pt;font-weight: bold; ".
			/// </summary>
			public void setFont(String fontName, int height, bool italic, bool bold){
				StringBuilder fontDec = new StringBuilder();
				if(fontName != null){
					fontDec.Append("font-family: ").Append(fontName).Append("; ");
				}
				if(height != -1){
					fontDec.Append("font-size: ").Append(height).Append("pt;");
				}
				if(bold){
					fontDec.Append("font-weight: bold; ");
				}
				if(italic){
					fontDec.Append("font-style: italic; ");
				}
				fFont = fontDec.ToString();
			}

			
			public override void appendTo(StringBuilder buffer, HTMLGenerator.Control control){
				
			}

		 
		}
		
		protected class Composite : HTMLGenerator.Control
		{
			private List<HTMLGenerator.Control> fComponents = new List<Control>();
		 
			public Composite(HTMLGenerator.Composite parent):base(parent)
			{

			}
		 
			/// <summary>
			/// Returns a copy, so changes to the array do not affect the child list.
			/// </summary>
			public HTMLGenerator.Control[] getComponents() {
				return this.fComponents.ToArray();
			}
		 
			public void addComponent(HTMLGenerator.Control control) {
				this.fComponents.Add(control);
			}
		 
			/// <summary>
			/// A Composite writes no tags of its own, only its children in the order they were
			/// added.
			/// </summary>
			public override void appendTo(StringBuilder buffer) {
				HTMLGenerator.Control[] children = this.getComponents();
				for (int i = 0; i < children.Length; i++) {
					this.appendTo(buffer, children[i]);
				}
			}
			
			/// <summary>
			/// Per-child hook; subclasses such as BulletList override it to wrap each child.
			/// </summary>
			public override void appendTo(StringBuilder buffer, HTMLGenerator.Control component){
				component.appendTo(buffer);
			}

		 
		}
		
		protected class Section : HTMLGenerator.Composite
		{
			private HTMLGenerator.Control fTitle;
		 
			/// <summary>
			/// The title is not added to this section's child list; it is written separately in
			/// bold. A title built with a non-null parent would also sit in that parent's list and
			/// be written there too, so titles are usually built without one, as with new
			/// Label(text).
			/// </summary>
			public Section(HTMLGenerator.Composite parent, HTMLGenerator.Control title):base(parent){
				this.fTitle = title;
				title.setParent(this);
			}
			
			public override void appendTo(StringBuilder buffer){
				// Without a CSS class, the div gets a fixed inline margin instead.
				if(this.getCSSClass() == null){
					buffer.Append("<div style=\"margin: 0 1em 1em 0;\">");
				} else {
					buffer.Append("<div class=\"").Append(this.getCSSClass()).Append("\">");
				}
				buffer.Append("<b>");
				this.fTitle.appendTo(buffer);
				buffer.Append("</b>");
				buffer.Append("<br/>");
				base.appendTo(buffer);
				buffer.Append("</div>");
			}
		}
		
		protected class Link : HTMLGenerator.Composite
		{
			private string fHref;					
			
			public Link(HTMLGenerator.Composite parent, String href):base(parent)
			{
				this.fHref = href;
			}
			
			public override void appendTo(StringBuilder buffer){
	          if(this.getCSSClass() == null){
					// Only the href is HTML-encoded; the CSS class is written as it is.
					buffer.Append("<a href=\"" + WebUtility.HtmlEncode(this.fHref) + "\">");
				} else {
					buffer.Append("<a href=\"" + WebUtility.HtmlEncode(this.fHref) + "\"")
									.Append(" class=\"")
									.Append(this.getCSSClass())
									.Append("\">");
				}
	          	base.appendTo(buffer);
	          	buffer.Append("</a>");
	          }
		}
		
		protected class Paragraph : HTMLGenerator.Composite
		{
			public Paragraph(HTMLGenerator.Composite parent):base(parent)
			{
			}
			 
			/// <summary>
			/// The newlines before and after the paragraph only affect how the HTML source is laid
			/// out.
			/// </summary>
			public override void appendTo(StringBuilder buffer){
				if(this.getCSSClass() == null){
					buffer.Append("\n<p>");
				} else {
					buffer.Append("\n<p class=\"").Append(this.getCSSClass()).Append("\">");
				}
				base.appendTo(buffer);
				buffer.Append("</p>\n");
			}
		}
		
		
		protected class Container : HTMLGenerator.Composite
		{
			public Container(HTMLGenerator.Composite parent):base(parent)
			{}
		 
			public override void appendTo(StringBuilder buffer){
				if(this.getCSSClass() == null){
					buffer.Append("<div>");
				} else {
					buffer.Append("<div class=\"").Append(this.getCSSClass()).Append("\">");
				}
				base.appendTo(buffer);
				buffer.Append("</div>");
			}
		 
		}
		
		protected class Document : HTMLGenerator.Composite
		{
			private HTMLGenerator htmlgen;
			
			public Document(HTMLGenerator htmlgen):base(null)
			{
				this.htmlgen = htmlgen;
			}
			
			/// <summary>
			/// A new dictionary is filled by generateHead each time this renders, and only its
			/// values are written into the head.
			/// </summary>
			public override void appendTo(StringBuilder buffer){
			   buffer.Append("<html><head>");
				 Dictionary<String, String> htmlgen = new Dictionary<String, String>();
				this.htmlgen.generateHead(htmlgen);
				HTMLGenerator.getHeadDefinitions(buffer, htmlgen);
				buffer.Append("</head><body>");
				base.appendTo(buffer);
			}
		}
		
		protected class BulletList : HTMLGenerator.Composite
		{
			public BulletList(HTMLGenerator.Composite parent):base(parent)
			{
			}
			 
			public override void appendTo(StringBuilder buffer){
				buffer.Append("\n<ul style='padding-left:5px;margin-left:20px; margin-top:5px'>");
				base.appendTo(buffer);
				buffer.Append("</ul>");
			}
		 
			/// <summary>
			/// Wraps every child, whatever its type, in its own li element.
			/// </summary>
			public override void appendTo(StringBuilder buffer, HTMLGenerator.Control control){
				buffer.Append("<li>");
				base.appendTo(buffer, control);
				buffer.Append("</li>");
			} 
		}
		
		protected class Table : HTMLGenerator.Composite
		{
			private int fColumns;
			private int fWidth;
			private string fCellPadding;
			/// <summary>
			/// Column span for each child. Children without an entry count as span 1.
			/// </summary>
			private Dictionary<HTMLGenerator.Control, int> fSpans = new Dictionary<HTMLGenerator.Control, int>();
			
			public Table(HTMLGenerator.Composite parent, int columns, int width, String cellPadding):base(parent)
			{
				this.fColumns = columns;
				this.fWidth = width;
				this.fCellPadding = cellPadding;
			}
			
			public Table(HTMLGenerator.Composite parent, int columns):this(parent, columns, -1, null)
			{
			}
			
			/// <summary>
			/// Adds the child to the list and records its span. Dictionary.Add throws if the same
			/// control already has a span entry.
			/// </summary>
			public void addComponent(HTMLGenerator.Control control, int span){
				base.addComponent(control);
				this.fSpans.Add(control, span);
			}
			
			public void addComponent(HTMLGenerator.Control control){
				this.addComponent(control, 1);
			}
			
			/// <summary>
			/// counter holds the columns used in the current row. A row opens when counter is 0 and
			/// closes once counter reaches fColumns. For example, with 3 columns and spans 1 and 2,
			/// the first cell opens the row with counter 1, and the second brings it to 3, closing
			/// the row.
			/// </summary>
			public override void appendTo(StringBuilder buffer){
				
				int counter = 0;
				buffer.Append("<table");
				if(this.getCSSClass() != null){
					buffer.Append(" class=\"");
					buffer.Append(this.getCSSClass());
					buffer.Append("\"");
				}
				// Width is written as a percentage, and -1 leaves it out.
				if(this.fWidth > -1){
					buffer.Append(" width=\"");
					buffer.Append(this.fWidth);
					buffer.Append("%\"");
				}
				buffer.Append(">");
				foreach(HTMLGenerator.Control child in this.getComponents()){
					int span = 1;
					
					if(this.fSpans.ContainsKey(child)){
						span = this.fSpans[child];
					}
								
					if(counter == 0){
						buffer.Append("\n  <tr>");
					}
					buffer.Append("\n    <td valign='top'");
					if(span > 1){
						buffer.Append(" colspan=\"");
						     buffer.Append(span);
						     buffer.Append("\"");
					}
					buffer.Append(">");
					// Cell padding is applied as a left margin on every cell except the first in a
					// row.
					if(counter > 0 && this.fCellPadding != null){
						buffer.Append("<span style=\"margin-left: ");
						buffer.Append(this.fCellPadding);
						buffer.Append("\">");
					}
					child.appendTo(buffer);
					if(counter > 0 && this.fCellPadding != null){
						buffer.Append("</span>");
					}
					buffer.Append("</td>");
	                counter += span;
					if(counter >= this.fColumns){
						buffer.Append("\n  </tr>");
						counter = 0;
					}
				}
				buffer.Append("\n</table>");
			}
			
		}
		
		protected class LineBreak : HTMLGenerator.Control
		{
			public LineBreak(HTMLGenerator.Composite parent):base(parent)
			{
			}
			 
			public override void appendTo(StringBuilder buffer){
				buffer.Append("<br/>");
			}
			
			public override void appendTo(StringBuilder buffer, HTMLGenerator.Control control){
				
			}

		 		 
		}
		
		protected class Header : HTMLGenerator.Composite
		{
			private int fHeader;
			
			public Header(HTMLGenerator.Composite parent, int header):base(parent)
			{
				this.fHeader = header;
			}
			
			/// <summary>
			/// The level is written as it is, so a Header with level 2 writes
			/// &lt;h2&gt;…&lt;/h2&gt; around its children.
			/// </summary>
			public override void appendTo(StringBuilder buffer){
				buffer.Append("<h");
             	buffer.Append(fHeader);
             	buffer.Append(">");
             	base.appendTo(buffer);
             	buffer.Append("</h");
             	buffer.Append(fHeader);
             	buffer.Append(">");
			}
		}
		
	}
}
