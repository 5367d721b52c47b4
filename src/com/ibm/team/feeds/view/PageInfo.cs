/*
 * Holds four flags about a page, and treats two instances as equal when all four flags match.
 */
namespace com.ibm.team.feeds.view

{
	public class PageInfo
	{
		public bool IsEmbeddeble;
		public bool IsFocusTooltip;
		public bool IsHoverTooltip;
		private bool RightToLeft;


		public override bool Equals(object obj)

		{ 

		    if(obj is PageInfo){

		         PageInfo tmp = (PageInfo)obj; 

		        // Equality also compares the private RightToLeft flag, so instances whose public
		        // flags match can still differ.
		        return IsFocusTooltip == tmp.IsFocusTooltip && 

		         IsHoverTooltip == tmp.IsHoverTooltip && 

		         RightToLeft == tmp.RightToLeft && 

		         IsEmbeddeble == tmp.IsEmbeddeble; 

		     }
		    
		    return false; 
		}



		public override int GetHashCode()

		{ 

		    return base.GetHashCode(); 

		} 
	}
}
