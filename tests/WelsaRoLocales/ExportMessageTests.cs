using System;
using System.Runtime.Serialization;
using Fusion;
using IfcModelCollaboration;
using WelsaRo;
using WelsaRo.Interfaces;
using Xunit;

namespace Tests.WelsaRoLocales
{
    public class ExportMessageTests
    {
        /// <summary>
        /// A failed export shows the text of its code from Locales/en-US.xaml, also under a host
        /// language whose own Locales file is not there.
        /// </summary>
        [Theory]
        [InlineData("ENGLISH")]
        [InlineData("GERMAN")]
        public void FailedExportShowsTheLocalizedText(string culture)
        {
            var feature = (JalvoVelFeature)FormatterServices.GetUninitializedObject(typeof(JalvoVelFeature));
            var host = new Host { Culture = culture };
            host.Register(feature);
            feature.Host = host;
            string shown = null;
            host.UI.MessageDialogResponder = dialog => { shown = dialog.Message; return "OK"; };

            bool accepted = feature.ExportCheck(Tuple.Create<IRemoteFile, Errors>(null, new Errors { ErrorCode = ErrorCode.NO_IFC }));

            Assert.False(accepted);
            Assert.Equal("No IFC file was created", shown);
        }
    }
}
