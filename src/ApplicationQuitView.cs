/*
 * Keeps one UI Text in step with the string from the parent ApplicationQuitModel that the
 * serialized Types value selects. It compares the two every frame and assigns only when they
 * differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApplicationQuitView : MonoBehaviour
{
    ApplicationQuitModel model;

    public enum Types { QuitMessage , Yes , No }
    [SerializeField]Types types;

    Text text;

    void Start()
    {
        // The model is looked up on the parent chain, so this Text must sit under the
        // ApplicationQuitModel object.
        model = GetComponentInParent<ApplicationQuitModel>();
        text = GetComponent<Text>();
    }

    void Update()
    {
        switch (types)
        {
            case Types.QuitMessage:
                if (text.text != model.ViewReference.QuitMessage)
                {
                    text.text = model.ViewReference.QuitMessage;
                }
                break;
            case Types.Yes:
                if (text.text != model.ViewReference.Yes)
                {
                    text.text = model.ViewReference.Yes;
                }
                break;
            case Types.No:
                if (text.text != model.ViewReference.No)
                {
                    text.text = model.ViewReference.No;
                }
                break;
        }
    }

}
