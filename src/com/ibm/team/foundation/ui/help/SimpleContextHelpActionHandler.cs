/*
 * Wires a help button to a context help panel so the panel can be shown and hidden.
 * SetupHelpSystem must run first: it stores the controls, registers this object and the panel with
 * the button, and listens for the panel's closing event. Help shows the panel and OnHelpClosing
 * collapses it.
 */
using System;
using System.Windows;

namespace com.ibm.team.foundation.ui.help
{
    public class SimpleContextHelpActionHandler : IContextHelpAction
    {
        private HelpButton helpButton;
        private ContextHelpPanel contextHelpPanel;
        private FrameworkElement parentControl;
      
        private IContextHelpManager helpManager;

        public void SetupHelpSystem(FrameworkElement parent, HelpButton button, ContextHelpPanel helpPanel)
        {
            this.helpButton = button;
            this.contextHelpPanel = helpPanel;
            this.parentControl = parent;
          
            this.helpButton.SetHelpActionHandler(this);
            this.helpButton.SetRelatedHelpPanel(helpPanel);
            helpPanel.HelpClosingEvent += new EventHandler<EventArgs>(helpPanel_HelpClosingEvent);
        }

        public void SetHelpManager(IContextHelpManager manager)
        {
            this.helpManager = manager;
        }

        void helpPanel_HelpClosingEvent(object sender, EventArgs e)
        {
            // The help manager must already be set through SetHelpManager before the panel raises
            // this event, since it is dereferenced here to clear the invoked flag.
            helpManager.IsHelpInvoked = false;
            OnHelpClosing();
        }

        public void Help()
        {
            contextHelpPanel.Visibility = Visibility.Visible;
        }

        public void OnHelpClosing()
        {
            contextHelpPanel.Visibility = Visibility.Collapsed;
        }

        
    }
}
