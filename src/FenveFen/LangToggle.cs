namespace FenveFen
{
    /// <summary>
    /// The toggle of one language: turning it on chooses that language, and it is on while that
    /// language is the chosen one.
    /// </summary>
    public class LangToggle : ToggleButton
    {
        public Languages.Language lang;

        void OnEnable()
        {
            SetToggle(Languages.GetLanguage() == lang);
            Languages.OnLangChange += LangChanged;
        }

        void OnDisable()
        {
            Languages.OnLangChange -= LangChanged;
        }

        protected override void OnValueChanged(bool val)
        {
            if (val)
            {
                Languages.SetLanguage(lang);
            }
        }

        void LangChanged(Languages.Language new_lang)
        {
            SetToggle(new_lang == lang);
        }
    }
}
