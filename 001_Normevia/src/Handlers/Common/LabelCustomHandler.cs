using Android.Text;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Label = Microsoft.Maui.Controls.Label;


namespace Normevia.Handlers.Common
{
    public class LabelCustomHandler : LabelHandler
    {
        private static IPropertyMapper<ILabel, ILabelHandler> _customMapper;

        /// <summary>
        /// Puts the MaxLines truncation point right after we entirely fill the width of the label container.
        /// note: This only happens if we have a MaxLine larger than 0. 
        /// </summary>
        private static void UpdateMaxLines(ILabelHandler handler, ILabel label)
        {
            TextView platformText = handler.PlatformView;

            Label mLabel = label as Label;
            if (mLabel != null && mLabel.MaxLines > 0 && platformText.Ellipsize == TextUtils.TruncateAt.End)
            { 
                platformText.SetMaxLines(mLabel.MaxLines);
            }
        }

        private static IPropertyMapper<ILabel, ILabelHandler> CustomMapper
        {
            get
            {
                if (_customMapper == null)
                {
                    var mapper = new PropertyMapper<ILabel, ILabelHandler>(LabelHandler.Mapper);
                    mapper.AppendToMapping(nameof(Label.LineBreakMode), UpdateMaxLines);
                    mapper.AppendToMapping("MaxLines", UpdateMaxLines);
                    _customMapper = mapper;
                }

                return _customMapper;
            }
        }

        public LabelCustomHandler() : base(CustomMapper) { }
    }
}
