namespace UserDialogMessage
{
    //Look of the cancel button; 0 is the usual one.
    public enum TypeCancelButton
    {
        /// <summary>
        /// Only Red switches to RedCancelColor; every other value keeps the button's own color.
        /// </summary>
        Red = 1
    }
}
