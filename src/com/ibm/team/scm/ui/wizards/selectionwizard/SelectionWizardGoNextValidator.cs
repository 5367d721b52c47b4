/*
 * Base go-next check for wizard pages: it always accepts with a null message, and subclasses
 * override Validate for the page set by SetWizadPageToValidate.
 */
using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    public class SelectionWizardGoNextValidator
    {
        public RTCPage PageToValidate { get; private set; }
        
        
        public virtual bool Validate(out string errorMessage)
        {
            errorMessage = null;
            return true;
        }

        public void SetWizadPageToValidate(RTCPage page)
        {
            PageToValidate = page;
        }
    }
}
