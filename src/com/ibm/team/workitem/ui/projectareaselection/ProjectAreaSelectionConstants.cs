/*
 * Holds two compile-time string constants naming templates for project area sub-items, plain and
 * selected.
 */
using System;
namespace com.ibm.team.workitem.ui.projectareaselection
{
  public class ProjectAreaSelectionConstants
  {
    public const String PROJECT_AREA_TEMPLATE = "menuHeaderTemplateForSubItems";
    public const String PROJECT_AREA_SELECTED_TEMPLATE = "menuHeaderTemplateForSelectedSubItem";
  }
}
