using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Manager that handles marking pages as collected and saving/loading the collection of them
/// </summary>
public class PageManager : MonoBehaviour {
    // ~~~~~~~~~~~~~~ Constants ~~~~~~~~~~~~~~
    private const string PAGES_MENU_PAUSE_BUTTON = "Pages";

    // ~~~~~~~~~~~~~~ Public Variables ~~~~~~~~~~~~~~
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static PageManager Instance;

    /// <summary>
    /// All the books
    /// </summary>
    private Dictionary<string, Book> books;

    /// <summary>
    /// All the data logs in the level
    /// </summary>
    private List<DataLog> dataLogs;

    /// <summary>
    /// Base prefab for books. When you click on a book in the Book Menu you are shown clones of this game object
    /// </summary>
    public GameObject bookBase;

    /// <summary>
    /// Base prefab for pages. Book Menus show clones of this game object
    /// </summary>
    public GameObject pageBase;

    /// <summary>
    /// .XML file containing the pages that should be loaded
    /// </summary>
    public TextAsset allBooks;

    /// <summary>
    /// .XML file containing the data logs that should be loaded in the level
    /// </summary>
    public TextAsset allLogs;

    /// <summary>
    /// When true, this will enable all books and set all the pages to collected when the scene starts
    /// <para>Useful for testing making Books menus look correct with lots of collected Pages</para>
    /// </summary>
    public bool testingBooksActive;

    // ~~~~~~~~~~~~~~ Core Methods ~~~~~~~~~~~~~~
    /// <summary>
    /// Singleton instantiation
    /// </summary>
    private void Awake() {
        // Set in Awake so that pages reading Instance in their own Start find it; books are only
        // filled in this Start.
        Instance = this;
    }

    /// <summary>
    /// Initialization
    /// </summary>
    private void Start()
    {
        books = new Dictionary<string, Book>();
        dataLogs = new List<DataLog>();

        // Load reads saved flags through SaveMgr, so SaveMgr must already exist at this point.
        Load();
    }

    /// <summary>
    /// Marks a page as having been discovered
    /// </summary>
    /// <param name="bookName">The title of the book the page is in</param>
    /// <param name="pageNum">The page number</param>
    public void DiscoverPage(string bookName, int pageNum)
    {
        // Unlike CollectPage, this does not create a missing book; an unknown name throws
        // KeyNotFoundException.
        books[bookName].SetPageDiscovered(pageNum);
        books[bookName].Save();
    }

    /// <summary>
    /// Marks a page as having been collected 
    /// </summary>
    /// <param name="bookName">The title of the book the page is in</param>
    /// <param name="pageNum">The page number</param>
    public void CollectPage(string bookName, int pageNum)
    {
        if(!books.ContainsKey(bookName)) {
            // A name missing from the XML gets an empty book, and SetPageCollected then ignores
            // any index on it.
            books.Add(bookName, new Book(bookName));
        }
        books[bookName].SetPageCollected(pageNum);
        books[bookName].Save();

        string pageMessage = TokenMgr.Instance.GetText("page_collected");
        // %0 is replaced with the localized book name and %1 with the 1-based page number; page
        // index 2 shows as "3".
        pageMessage = pageMessage.Replace("%0", TokenMgr.Instance.GetText(bookName)).Replace("%1", (pageNum + 1).ToString());
        HUDMgr.Instance.ShowMessage(pageMessage, 8, 4);

        AudioMgr.Instance.PlaySfx(Sfx.kPageCollected);
    }

    /// <summary>
    /// Collects every page in the scene
    /// </summary>
    public void CollectAllPagesAndLogs()
    {
        foreach(KeyValuePair<string, Book> book in books)
        {
            for(int p = 0; p < book.Value.PageCount(); p++)
            {
                book.Value.SetPageCollected(p);
            }
        }
        Save();

        for(int d = 0; d < dataLogs.Count; d++)
        {
            CollectLog(d);
        }
    }

    /// <summary>
    /// Returns whether or not the given page has been collected
    /// </summary>
    /// <param name="bookName">The title of the book the page is in</param>
    /// <param name="pageNum">The page number</param>
    /// <returns>If the page has been collected, returns true. Else, returns false.</returns>
    public bool PageCollected(string bookName, int pageNum) {
        if(!books.ContainsKey(bookName)) {
            return false;
        }

        // pageNum must be below the page count for a known book, or the list index throws.
        return books[bookName].GetPages()[pageNum].collected;
    }

    /// <summary>
    /// Save the books and pages in the scene
    /// </summary>
    public void Save()
    {
        foreach(Book book in books.Values)
        {
            book.Save();
        }
    }

    /// <summary>
    /// Load all of the books and pages in the scene
    /// </summary>
    private void Load()
    {
        if(allBooks != null) {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(allBooks.text);

            // The root element, after any declaration or comment placed first.
            XmlNode main = doc.DocumentElement;			
            foreach (XmlNode node in main.ChildNodes) 
            {
                // Each child needs a "book" attribute; pages are numbered in file order within
                // their book.
                string book = node.Attributes["book"].Value;
                if(! books.ContainsKey(book))
                {
                    Book newBook = new Book(book);
                    books.Add(book, newBook);
                }
                // The page index is the number of pages already added, so the XML order fixes
                // every page number and save key.
                books[book].AddPage(node.InnerText);
            }
        }

        if(allLogs != null) {
            XmlDocument allLogsDoc = new XmlDocument();
            allLogsDoc.LoadXml(allLogs.text);

            XmlNode logs = allLogsDoc.DocumentElement;			
            int index = 0;
            foreach (XmlNode node in logs.ChildNodes) 
            {
                string title = node.Attributes["title"].Value;
                // Literal backslash-n and backslash-t sequences in the XML become a real newline
                // and tab.
                string text = node.InnerText.Replace("\\n", "\n").Replace("\\t", "\t"); 
                // Logs are keyed by their position in the file, so reordering the XML moves saved
                // progress to other logs.
                bool collected = SaveMgr.Instance.GetBool("datalog" + index + "_collected", false);

                dataLogs.Add(new DataLog(title, text, collected));

                index++;
            }
        }
    }

    /// <summary>
    /// Returns the total number of books in the scene
    /// </summary>
    /// <returns>The total number of books in the scene</returns>
    public int getBookCount()
    {
        int count = 0;

        foreach(Book book in books.Values)
        {
            // Only books with pages count; a book created empty by CollectPage is left out.
            if(book.PageCount() > 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns a list of all of the books in the scene
    /// </summary>
    /// <returns>A list of all of the books in the scene</returns>
    public List<Book> getBooks()
    {
        // This is a copy of the list, but the Book objects in it are shared.
        return new List<Book>(books.Values);
    }

    /// <summary>
    /// Marks the given data log as collected
    /// </summary>
    /// <param name="logIndex">The position of the datalog in the all.logs list</param>
    public void CollectLog(int logIndex)
    {
        dataLogs[logIndex].collected = true;
        SaveMgr.Instance.SetBool("datalog" + logIndex + "_collected", true);
    }

    /// <summary>
    /// Get the book with the given title
    /// </summary>
    /// <param name="title">The title you're searching the books dictionary for</param>
    /// <returns>The book with the given title, null if no book was found with that title</returns>
    public Book getBook(string title)
    {
        if(books.ContainsKey(title))
        {
            return books[title];
        }

        return null;
    }

    /// <summary>
    /// Returns a list of all of the logs in the scene
    /// </summary>
    /// <returns>A list of all of the logs in the scene</returns>
    public List<DataLog> getLogs()
    {
        // This returns the live list, not a copy.
        return dataLogs;
    }
}

/// <summary>
/// Class for managing a collection of pages. The books referenced in message pages and book menus opened from
/// book pickups are all instances of this class
/// </summary>
public class Book
{
    /// <summary>
    /// The title of the book
    /// </summary>
    public string title;

    /// <summary>
    /// The list of pages that belong to this book
    /// </summary>
    private List<Page> pages;

    /// <summary>
    /// Constructor for generating a book using a simple title
    /// </summary>
    public Book(string name) {
        title = name;
        pages = new List<Page>();
    }

    /// <summary>
    /// Sets a page as being discovered
    /// </summary>
    /// <param name="pageIndex">The index of the page to discover</param>
    public void SetPageDiscovered(int pageIndex) {
        // An out-of-range index is silently ignored; a negative index would still throw.
        if(pageIndex < pages.Count) {
            pages[pageIndex].discovered = true;
        }
    }

    /// <summary>
    /// Sets a page as being collected, but not discovered
    /// </summary>
    /// <param name="pageIndex">The index of the collected page</param>
    public void SetPageCollected(int pageIndex)
    {
        if(pageIndex < pages.Count)
        {
            pages[pageIndex].collected = true;
        }
    }

    /// <summary>
    /// Adds a page to the Book
    /// </summary>
    /// <param name="pageContents">The text contents of the page to add</param>
    public void AddPage(string pageContents) {
        // The save keys are the title followed by the index, such as "Book3_collected". They have
        // no separator, so "Book1" page 12 and "Book11" page 2 share a key.
        pages.Add(new Page(this, pages.Count, pageContents, SaveMgr.Instance.GetBool(title + pages.Count + "_collected", false), SaveMgr.Instance.GetBool(title + pages.Count + "_discovered", false)));
    }

    /// <summary>
    /// Returns the list of pages this book manages
    /// </summary>
    /// <returns>Returns the list of pages this book manages</returns>
    public List<Page> GetPages()
    {
        return pages;
    }

    /// <summary>
    /// Returns the total number of pages this book manages
    /// </summary>
    /// <returns>The total number of pages in this book</returns>
    public int PageCount()
    {
        int count = 0;

        // Page entries are never null when added through AddPage, so this equals pages.Count.
        foreach(Page page in pages) {
            if(page != null)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns whether or not any of the pages in this book have been collected
    /// </summary>
    /// <returns>True if any of the pages in this book have been collected</returns>
    public bool GetAnyPagesFound()
    {
        foreach(Page page in pages) {
            if(page.collected)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns whether or not all of the pages in this book have been collected
    /// </summary>
    /// <returns>True if all of the pages in this book have been collected</returns>
    public bool GetAllPagesFound()
    {
        // An empty book returns true.
        foreach(Page page in pages) {
            if(!page.collected)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the total number of pages collected
    /// </summary>
    /// <returns>The total number of pages collected</returns>
    public int GetNumberPagesCollected() {
        int count = 0;

        foreach(Page page in pages) {
            if(page.collected) {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Save the book by pushing the collected/discovered bools of all of the pages to the Save Manager
    /// </summary>
    public void Save() {
        foreach(Page page in pages) {
            SaveMgr.Instance.SetBool(title + page.pageNumber + "_collected", page.collected);
            SaveMgr.Instance.SetBool(title + page.pageNumber + "_discovered", page.discovered);
        }
    }
}

/// <summary>
/// Represents a single piece of text that can be collected
/// <para>In the clss is known as a 'page' because many of them can exist within a single Book</para>
/// </summary>
public class Page {
    /// <summary>
    /// The book this page belongs to
    /// </summary>
    public Book book;
    
    /// <summary>
    /// The page number of this page
    /// </summary>
    public int pageNumber;

    /// <summary>
    /// The text of the page
    /// </summary>
    public string text;

    /// <summary>
    /// If the page has been collected via the collectible in the level
    /// </summary>
    public bool collected;

    /// <summary>
    /// If the page has been 'discovered' via the page in the level
    /// This membert is only in use in cases where the page is discovered and then collected
    /// </summary>
    public bool discovered;

    /// <summary>
    /// Page Constructor
    /// </summary>
    /// <param name="parentBook">The Book that refers to this page</param>
    /// <param name="pageNum">The index of this page in the array of pages in the book</param>
    /// <param name="pageText">The contents of this page</param>
    /// <param name="collected">If this page has been collected</param>
    /// <param name="discovered">If this page has been discovered</param>
    public Page(Book parentBook, int pageNum, string pageText, bool collected, bool discovered) {
        book = parentBook;
        pageNumber = pageNum;
        text = pageText;
        this.collected = collected;
        this.discovered = discovered;
    }
}

/// <summary>
/// Represents a collectible datalog in a level
/// </summary>
public class DataLog {
    /// <summary>
    /// The title of the datalog
    /// </summary>
    public string title;

    /// <summary>
    /// The text of the datalog
    /// </summary>
    public string text;

    /// <summary>
    /// If the datalog has been collected
    /// <para>This field does not get filled by data in the all.logs file. The PageManager is responsible for keeping track of this</para>
    /// </summary>
    public bool collected;

    /// <summary>
    /// Constructor for a Datalog object
    /// </summary>
    /// <param name="title">The title of the datalog</param>
    /// <param name="text">The text of the datalog</param>
    /// <param name="collected">If the datalog has been collected</param>
    public DataLog(string title, string text, bool collected)
    {
        this.title = title;
        this.text = text;
        this.collected = collected;
    }
}
