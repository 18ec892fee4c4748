using System;
using UnityEngine;
using UnityEngine.UI;

namespace UserDialogMessage
{
    //Dialog panel: shows a message and raises ButtonStatus(true) on accept, ButtonStatus(false) on cancel.
    public class UIUserDialogMessage : MonoBehaviour
    {
        public GameObject Panel;
        public Text MainText;
        public Text AcceptText;
        public Text CancelText;
        public Image MainImage;
        public Image AcceptImage;
        public Image CancelImage;
        public Button AcceptButton;
        public Button CancelButton;
        public Color RedCancelColor = Color.red;

        public event Action<bool> ButtonStatus;
        private Color cancelColor;

        private void Awake()
        {
            // Keeps the original cancel color so non-Red messages restore it.
            cancelColor = CancelButton.targetGraphic.color;
            AcceptButton.onClick.AddListener(() => OnClickButton(true));
            CancelButton.onClick.AddListener(() => OnClickButton(false));
        }

        public void SetParameters(UserDialogMessageUIParams parameters)
        {
            // Showing a new message overwrites any message still on screen.
            Panel.SetActive(true);
            MainText.text = parameters.main;
            AcceptText.text = parameters.accept;
            CancelText.text = parameters.cancel;
            SetSprite(MainImage, parameters.mainSprite);
            SetSprite(AcceptImage, parameters.acceptSprite);
            SetSprite(CancelImage, parameters.cancelSprite);
            // When isAccept is false, only cancel can be pressed.
            AcceptButton.gameObject.SetActive(parameters.isAccept);
            CancelButton.targetGraphic.color = parameters.TypeCancel == TypeCancelButton.Red ? RedCancelColor : cancelColor;
        }

        private void SetSprite(Image image, Sprite sprite)
        {
            image.sprite = sprite;
            // A null sprite disables the image instead of drawing an empty one.
            image.enabled = sprite != null;
        }

        private void OnClickButton(bool accept)
        {
            // Hidden before the callback runs, so a callback that opens a new message leaves it
            // visible.
            Panel.SetActive(false);
            if (ButtonStatus != null)
            {
                ButtonStatus(accept);
            }
        }
    }
}
