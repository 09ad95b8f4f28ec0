/*
 * Shows bookGo only while GlobalControll reports a follow pet, and OpenBook sets showBook to open
 * it. While showBook holds, bookMessageGo is activated and an empty message is started once. When
 * that message stops showing, showBook is cleared and bookMessageGo hides on the following frame.
 */
using UnityEngine;

public class BookOfMnsters : MonoBehaviour
{
    public GlobalControll globalControll;

    public GameObject bookGo;
    public GameObject bookMessageGo;

    public Message message;

    public bool showBook;
    private bool messageShown;

    // Start is called before the first frame update
    void Start()
    {
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (globalControll)
        {
            // Without a GlobalControll found in Start, none of the book objects are changed.
            if (globalControll.followPetNumber != 0)
            {
                if (!bookGo.activeSelf)
                {
                    bookGo.SetActive(true);
                }

                if (showBook)
                {
                    // messageShown limits setMessage to one call per opening; it resets when the
                    // book closes.
                    if (!messageShown)
                    {
                        if (!bookMessageGo.activeSelf)
                        {
                            bookMessageGo.SetActive(true);
                        }

                        message.setMessage(string.Empty, false);
                        messageShown = true;
                    }
                }
                else
                {
                    if (bookMessageGo.activeSelf)
                    {
                        bookMessageGo.SetActive(false);
                    }


                    messageShown = false;
                }

            }
            else
            {
                if (bookGo.activeSelf)
                {
                    bookGo.SetActive(false);
                }
            }
        }

        // Without a Message assigned, showBook is never cleared here.
        if(message && !message.show)
        {
            showBook = false;
        }
    }

    public void OpenBook()
    {
        if (!showBook)
        {
            showBook = true;
        }
    }
}
