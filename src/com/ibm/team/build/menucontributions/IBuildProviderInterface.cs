/*
 * Contract for a build provider: it supplies a RequestBuild for a definition, says which property
 * kinds are rich-editable, and asks the user for a value.
 */
using System.Windows;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.build.ui;


namespace com.ibm.team.build.menucontributions
{
    public interface IBuildProviderInterface
    {
      RequestBuild GetRequestBuild(DependencyObject parent, BuildDefinitionWrapper wrapper);

      bool IsProprtyRichEditable( string propertyKind );

      /// <summary>
      /// Both out parameters must be assigned before returning: an internal value and a separate
      /// display value.
      /// </summary>
      void GetPropertyFromUser(DependencyObject parent, ITeamRepository repository, out string internalValue, out string displayValue);
    }
}
