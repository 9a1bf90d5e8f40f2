using UnityEngine;

/// <summary>
/// Allows for discovering pages in a second location, used when you want to discover a page and collect it
/// </summary>
public class PageDiscoverable : MonoBehaviour {
    /// <summary>
    /// The page collectible to discover when this interactable page is discovered
    /// Leave this field empty to instead discover the page with the book name and page number fields
    /// </summary>
    public PageCollectible collectable;

    /// <summary>
    /// The name of the book whose page will be discovered by this interactable page
    /// This field is dependant on collectable being empty
    /// </summary>
    public string book;

    /// <summary>
    /// The page number of the page that will be discovered by this interactable page
    /// This field is dependant on collectable being empty
    /// </summary>
    public int pageNumber;

    /// <summary>
    /// When either character overlaps with the page, this object will discover the linked page
    /// </summary>
    /// <param name="other">The character that intersected with the page</param>
    private void OnTriggerEnter2D(Collider2D other) {
        // Same rule as collecting: the brain, or the ball only while it is not independent.
        if(other.tag == "Brain" || (other.tag == "Ball" && !Ball.Instance.IsIndependent())) {
            if(collectable != null) {
                collectable.OnPageDiscovered();
            }
            else {
                // This throws if the book name was not loaded from the XML, because DiscoverPage
                // indexes the dictionary directly.
                PageManager.Instance.DiscoverPage(book, pageNumber);
            }
        }
    }
}
