using System;

namespace UserDialogMessage
{
    //A dialog message with the actions of its accept and cancel buttons.
    public class UserDialogMessageControllerParams
    {
        public UserDialogMessageUIParams UIParams;
        /// <summary>
        /// Either action may be null; the click then only closes the panel.
        /// </summary>
        public Action OnAccept;
        public Action OnCancel;
    }
}
