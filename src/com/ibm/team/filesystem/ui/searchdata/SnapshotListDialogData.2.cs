using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.filesystem.ui.snapshotexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.search.data;
using com.teamconcert.ui.Images;
using com.ibm.team.process.ui.wizard.controls;
using Brushes=System.Windows.Media.Brushes;
using Colors=System.Windows.Media.Colors;

namespace com.ibm.team.filesystem.ui.searchdata
{
}
