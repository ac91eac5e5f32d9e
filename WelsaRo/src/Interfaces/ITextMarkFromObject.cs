using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WelsaRo.Models;

namespace WelsaRo.Interfaces
{
    /// <summary>
    /// Reads the attribute texts that text markups show, and the attribute options to choose from.
    /// </summary>
    public interface ITextMarkFromObject
    {
        ObservableCollection<AttributeOptionTypes> GetAttributeOptionTypes();

        List<AttributeClass.AttributeType> GetAttributeTypes();

        string GetString(string attribute, bool isImperial, out ArrayList points);

        void GetAttributes();

        ObservableCollection<TextMarkupOptionData> GetAllAttributes();

        bool SetObjectAttributeOption(bool assembly, string attribute, AttributeOptionTypes attributeOptionType, AttributeClass.AttributeType attributeType, out TextMarkupOptionData newTextMarkupOptionData);

        string TextMarkupOptionToString(TextMarkupOptionData attributeOption);

        ObservableCollection<string> GetStoredAttributes(List<string> storedOptions);
    }
}
