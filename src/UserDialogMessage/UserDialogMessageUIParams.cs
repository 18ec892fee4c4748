using UnityEngine;

namespace UserDialogMessage
{
    //Texts, sprites and buttons of one dialog message.
    public class UserDialogMessageUIParams
    {
        public string main;
        public string accept;
        public string cancel;
        public Sprite mainSprite;
        public Sprite acceptSprite;
        public Sprite cancelSprite;
        /// <summary>
        /// false hides the accept button.
        /// </summary>
        public bool isAccept;
        /// <summary>
        /// The default value 0 is not Red, so the usual cancel color is used.
        /// </summary>
        public TypeCancelButton TypeCancel;
    }
}
