/*
 * Hides the title animation object when a title-to-photo-booth event arrives and shows it again on
 * the reverse event. Each listener added in OnEnable is removed in OnDisable, so this component
 * reacts to these events only while it is enabled.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameObject m_TitleAnim;

    void OnEnable()
    {
        ZEventSystem.AddListener<TitleToPhotoBoothEvent>(OnTitleToPhotoBoothEvent);
        ZEventSystem.AddListener<PhotoBoothToTitleEvent>(OnPhotoBoothToTitleEvent);
    }

    void OnDisable()
    {
        ZEventSystem.RemoveListener<TitleToPhotoBoothEvent>(OnTitleToPhotoBoothEvent);
        ZEventSystem.RemoveListener<PhotoBoothToTitleEvent>(OnPhotoBoothToTitleEvent);
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnTitleToPhotoBoothEvent(TitleToPhotoBoothEvent e)
    {
        // The null check lets the menu run with no title object assigned.
        if (m_TitleAnim != null)
        {
            m_TitleAnim.SetActive(false);
        }
    }

    void OnPhotoBoothToTitleEvent(PhotoBoothToTitleEvent e)
    {
        if (m_TitleAnim != null)
        {
            m_TitleAnim.SetActive(true);
        }
    }
}
