/*
 * Renders one news item as HTML by overriding two HTMLGenerator hooks: createControl builds the
 * body widgets and generateHead adds a stylesheet. The page info chooses the layout. Embeddable
 * mode shows only the description inside an "item" container. Full mode shows a linked headline,
 * which hover tooltips leave out, then an update-date line and the description. The stylesheet is
 * stored in the head map under a fixed key, so many items rendered into one map share a single
 * style block.
 */
using System;
using com.ibm.team.feeds.model;
using System.Text;
using com.ibm.team.feeds.resources;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.feeds.text;

namespace com.ibm.team.feeds.view {
    public class NewsHTMLGenerator : HTMLGenerator {

        /// <summary>
        /// Key under which the stylesheet is stored in the head map. Its presence tells later
        /// generators that the styles already exist.
        /// </summary>
        private static String GENERAL_CSS = "GENERAL_NEWS_CSS"; //$NON-NLS-1$

        /// <summary>
        /// Item being rendered, set once in the constructor and read by createControl.
        /// </summary>
        private NewsItem fNewsItem;


        public NewsHTMLGenerator(NewsItem newsItem) {
            fNewsItem = newsItem;
        }

        protected override void createControl(HTMLGenerator.Composite composite) {
            if (getInfo().IsEmbeddeble) {
                HTMLGenerator.Container container = new HTMLGenerator.Container(composite);
                container.setCSSClass("item"); //$NON-NLS-1$

                // A null description falls back to a localized placeholder, so the label never
                // gets null text. The full layout below repeats the same rule.
                string description = fNewsItem.getDescription() != null ? fNewsItem.getDescription() : FeedsResources.NewsHTMLGenerator_NEWS_EMPTY_DESCRIPTION;
                new HTMLGenerator.Label(container, description);
            } else {
                // render the teaser
                HTMLGenerator.Container header = new HTMLGenerator.Container(composite);
                header.setCSSClass("teaser"); //$NON-NLS-1$
                // Hover tooltips skip the linked headline and start directly with the date line.
                if(!getInfo().IsHoverTooltip) {
	                HTMLGenerator.Link headlineCell = new HTMLGenerator.Link(header, fNewsItem.getLink());
	                String title = fNewsItem.getTitle();
	                if (title != null) {
                        // The title is plain text, so it is escaped into XML text before it goes
                        // into HTML markup. A null title skips escaping.
                        XMLString str = XMLString.createFromPlainText(title);
                        title = str.getXMLText();
	                }
	                HTMLGenerator.Label label = new HTMLGenerator.Label(headlineCell, !getInfo().IsHoverTooltip ? title : "<strong>" + title + "</strong>"); //$NON-NLS-1$ //$NON-NLS-2$
	                label.setFont(null, -1, false, true);
                }
                // Date and description share one child container of the teaser, which gets the
                // "item" class at the end.
                HTMLGenerator.Container textContainer = new HTMLGenerator.Container(header);
                // The update date is converted to UTC before formatting, then inserted into the
                // localized "on date" pattern.
                String onDateLabel = string.Format(FeedsResources.NewsHTMLGenerator_ON_DATE, DateLabelProvider.GetDateLabel(fNewsItem.LastUpdatedDate.UtcDateTime));
                new HTMLGenerator.Label(textContainer, onDateLabel); //$NON-NLS-1$

                string description = fNewsItem.getDescription() != null ? fNewsItem.getDescription() : FeedsResources.NewsHTMLGenerator_NEWS_EMPTY_DESCRIPTION;
                new HTMLGenerator.Label(textContainer, description);
	              textContainer.setCSSClass("item"); //$NON-NLS-1$
            }
        }

        protected override void generateHead(Dictionary<string, string> map) {
            // Dictionary.Add throws on a duplicate key. Returning early lets several items render
            // into the same head map, as the label provider does for each item in a bin.
            if (map.ContainsKey(GENERAL_CSS)) {

                return;
            }

            StringBuilder builder = new StringBuilder();
            builder.Append("<style type=\"text/css\">"); //$NON-NLS-1$
            builder.Append("body { overflow: auto; }\n"); //$NON-NLS-1$
            // The font-setting rules below take the default font declaration from MarkupUtil, so
            // changing it there changes each of them.
            builder.Append(".{ ").Append(MarkupUtil.getDefaultFont()).Append(" } "); //$NON-NLS-1$ //$NON-NLS-2$

            builder.Append("div.item { margin: 0px; padding-top: 2px; padding-bottom: 2px; ").Append(MarkupUtil.getDefaultFont()).Append(" } "); //$NON-NLS-1$ //$NON-NLS-2$
            builder.Append("div.teaser { ").Append(MarkupUtil.getDefaultFont()).Append(" } "); //$NON-NLS-1$ //$NON-NLS-2$

            builder.Append("table { ").Append(MarkupUtil.getDefaultFont()).Append(" border-collapse: collapse; }"); //$NON-NLS-1$ //$NON-NLS-2$
            builder.Append("td { padding-left: 10px; padding-right: 10px; }"); //$NON-NLS-1$
            builder.Append("th { padding-left: 10px; padding-right: 10px; text-align: left; }"); //$NON-NLS-1$

            // The changes table gets light grey borders on the table and on each cell. Plain
            // tables only get cell padding.
            builder.Append("table.changes { border: 1px solid rgb(200,200,200);").Append(MarkupUtil.getDefaultFont()).Append(" border-collapse: collapse; margin-top: 3px;}"); //$NON-NLS-1$ //$NON-NLS-2$
            builder.Append("table.changes td { border: 1px solid rgb(200,200,200); vertical-align: top; padding: 3px; }"); //$NON-NLS-1$
            builder.Append("table.changes th { border: 1px solid rgb(200,200,200); padding: 3px; text-align: left; }"); //$NON-NLS-1$

            // Tooltip links are black whether visited or not. Elsewhere, visited links are blue.
            // In both cases links are underlined only on hover.
            if (getInfo().IsHoverTooltip) {
                builder.Append("a:link { text-decoration: none; color: black; } "); //$NON-NLS-1$
                builder.Append("a:visited { color: black; text-decoration: none; } "); //$NON-NLS-1$
            }
            else {
              builder.Append("a:link { text-decoration: none; } "); //$NON-NLS-1$
              builder.Append("a:visited { color:#0000FF; text-decoration: none; } "); //$NON-NLS-1$
            }
            builder.Append("a:hover { text-decoration: underline; } "); //$NON-NLS-1$

            // del and ins get pale red and pale green backgrounds to mark removed and inserted
            // text.
            builder.Append("del {\n"); //$NON-NLS-1$
            builder.Append("  background-color: rgb(255,229,229);\n"); //$NON-NLS-1$
            builder.Append("}\n"); //$NON-NLS-1$
            builder.Append("ins {\n"); //$NON-NLS-1$
            builder.Append("  background-color: rgb(229,242,229);\n"); //$NON-NLS-1$
            builder.Append("}\n"); //$NON-NLS-1$
            builder.Append("</style>"); //$NON-NLS-1$

            map.Add(GENERAL_CSS, builder.ToString());
        }
    }
}
