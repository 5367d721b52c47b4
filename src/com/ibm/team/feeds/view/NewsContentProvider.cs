/*
 * Turns an object into HTML, plain text or a title when it is a NewsItem. Any other input adds no
 * HTML, gives empty text or gives a null title.
 */
using System;
using com.ibm.team.feeds.model;
using System.Text;
using System.Collections.Generic;

namespace com.ibm.team.feeds.view {
    class NewsContentProvider {

        public void generateContentAsHTML(Dictionary<string, string> head, StringBuilder body, object input, PageInfo info) {
            if (input is NewsItem) {
                new NewsHTMLGenerator((NewsItem)input).generate(head, body, info);
            }
        }

        public String generateContentAsText(object input) {
            if (input is NewsItem) {
                return ((NewsItem)input).getTitle();
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike generateContentAsText, non-news input gives null here rather than an empty
        /// string.
        /// </summary>
        public String generateTitle(object input) {
            if (input is NewsItem) {
                return ((NewsItem)input).getTitle();     
            }
            return null;
        }
    }
}
