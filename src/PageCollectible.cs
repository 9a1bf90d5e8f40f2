using UnityEngine;

/// <summary>
/// Handles when the player collects a particular page
/// </summary>
public class PageCollectible : MonoBehaviour
{
    /// <summary>
    /// The name of the book this page belongs to
    /// </summary>
    public string bookName;
    
    /// <summary>
    /// The page number
    /// </summary>
    public int pageNumber;

    /// <summary>
    /// At the start of the scene, check if this page has already been collected
    /// </summary>
    private void Start()
    {
        // Already-collected pages are removed at load, so a page can only be picked up once across
        // saves.
        if (PageManager.Instance != null && PageManager.Instance.PageCollected(bookName, pageNumber))
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// If either character overlaps with the page
    /// </summary>
    /// <param name="other">The character that intersected with the page</param>
    private void OnTriggerEnter2D(Collider2D other) {
        // The ball counts only while it is carrying the brain; an independent ball cannot collect
        // pages.
        if(other.tag == "Brain" || (other.tag == "Ball" && !Ball.Instance.IsIndependent())) {
            if(PageManager.Instance == null) {
                Debug.Log("Make sure you put a Page Manager in the main scene");
                return;
            }

            // The HUD override is set before CollectPage, which also shows its own message.
            HUDMgr.Instance.SetPageOverride(bookName, pageNumber, 8.0f);

            PageManager.Instance.CollectPage(bookName, pageNumber);
            // The page is destroyed after it is recorded and saved, so a collected page does not
            // respawn.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Called in cases where paging is done via a discoverable page
    /// </summary>
    public void OnPageDiscovered() {
        PageManager.Instance.DiscoverPage(bookName, pageNumber);
    }
}
