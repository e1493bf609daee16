/*
 * Message sent by the insert-BAT guide model. It exposes the view id and the selected keys, both
 * read live from the stored provider, and the name of the sending model.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class MSGInsertBATGuide
    {
        private readonly IInsertBATGuideProvider _InsertBATGuideProvider;
        private readonly string _ModelName;

        public int EntityViewId
        {
            get { return _InsertBATGuideProvider.EntityViewId; }
        }

        public DateTime QueryVersionDate
        {
            // Returns TableDefine.DateVersionForAll whatever the provider holds, so every receiver
            // gets that version date.
            get { return TableDefine.DateVersionForAll; }
        }

        public string[] SelectedEntityKeyDatas
        {
            get { return _InsertBATGuideProvider.SelectedEntityKeyDatas; }
        }

        public MSGInsertBATGuide(IInsertBATGuideProvider insertBatGuideProvider, string modelName)
        {
            _InsertBATGuideProvider = insertBatGuideProvider;
            _ModelName = modelName;
        }

        public string ModelName
        {
            get { return _ModelName; }
        }
    }
}
