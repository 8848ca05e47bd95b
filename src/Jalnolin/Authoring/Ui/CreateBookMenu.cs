/*
 * The start menu that either builds a new book from the entered page count, size and name, or
 * loads one from a JSON file, and in both cases posts it as BookLoaded. It also observes
 * BookLoaded itself, so any book posted under that event, from here or elsewhere, switches to the
 * "book-auth" scene.
 */
using System;
using Jalnolin.Common;
using Jalnolin.Common.Ui;
using Jalnolin.Framework;
using Jalnolin.Tools;
using UnityEngine.UI;
using UnityEngine;
using System.IO;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Ui
{
	public class CreateBookMenu : Menu, IMessageReceiver<Book> 
	{
        /// <summary>
        /// The size fields are read in centimetres and converted to millimetres before the
        /// canvas-unit scaling.
        /// </summary>
        const float CM_TO_MM = 10f;
        [SerializeField] InputField pageNumberField;
	    [SerializeField] InputField widthField;
	    [SerializeField] InputField heightField;
	    [SerializeField] InputField bookNameField;
	    [SerializeField] Button createBookButton;
	    [SerializeField] Button loadBookButton;
        [SerializeField] BookCacher bookCacher;

        public override void Awake()
        {
            base.Awake();
            createBookButton.onClick.AddListener(createBookClicked);
            loadBookButton.onClick.AddListener(loadBookClicked); 
            this.AddObserver(Events.BookLoaded);
        }

        public void OnDestroy()
        {
            this.RemoveObserver(Events.BookLoaded);
        }

        void loadBookClicked()
        {
            this.ShowLoadDialog(
                Extensions.T("load_book_prompt"), 
                loadBookFromFile
            );
        }

	    void createBookClicked()
	    {
	        var pages = readPages();
	        var width = readFloat(widthField.text, Config.DefaultBookSize.X);
	        var height = readFloat(heightField.text, Config.DefaultBookSize.Y);

	        var bookData = new Book();
            // Width and height are in millimetres at this point, e.g. a typed 21 becomes 210 and
            // then 210 × Config.MmToAuthoringCanvasUnits.
            bookData.Size = new Float2(width * Config.MmToAuthoringCanvasUnits, height * Config.MmToAuthoringCanvasUnits);
	        bookData.Name = String.IsNullOrEmpty(bookNameField.text) ? Config.DefaultBookName : bookNameField.text;
	        bookData.Settings = new PageSettings(Config.DefaultPageSettings);
            bookData.Settings.Font = FontStyle.Default();
            // the first spread is always a cover spread
            bookData.Spreads.Add(Framework.Spread.CreateFrontCover());

	        // how many spreads we need to add to reach the set pages
	        var totalNormalSpreads = (pages / 2) + pages % 2;
	        
	        // add the normal spreads
	        for (var i = 0; i < totalNormalSpreads; i++) {
	            // Each normal spread holds two pages, rounded up: 5 pages give 2 + 1 = 3 spreads
	            // and 4 give 2, while zero or negative counts add none.
	            bookData.Spreads.Add(Framework.Spread.CreateNormal());
	        }

	        // add the back cover spread
            bookData.Spreads.Add(Framework.Spread.CreateBackCover());
            
            this.Post(Events.BookLoaded, bookData);
	    }
	    
        float readFloat(string text, float defaultValue)
	    {
	        float result;
	        if (float.TryParse(text, out result))
	        {
	            // Only parsed text is scaled, and the default is returned unscaled.
	            return result * CM_TO_MM;
	        }

	        return defaultValue;
	    }

	    int readPages()
	    {
	        int result;
            if (int.TryParse(pageNumberField.text, out result)) {
	            return result;
	        }

	        // Empty or non-numeric text falls back to Config.DefaultBookPages. Parsed values,
	        // negatives included, are used unchanged.
	        return Config.DefaultBookPages;
	    }

	    void showMainScene(Book bookData)
	    {
            // The book argument is not used, and only the scene change is posted.
            this.Post(Events.ChangeScene, "book-auth");
        }

        void loadBookFromFile(string file)
	    {
            var book = BookSerializer.Deserialize(File.ReadAllText(file));
            // A null or invalid book shows a localised error and is not posted, so no scene change
            // follows.
            if (book == null || !book.IsValid) 
            {
                this.ShowErrorDialog(Extensions.T("loaded_book_invalid"));
                return;
            }
	        new AuthoringBookDataManipulator().OnAfterDeserialization(ref book);
	        this.Post(Events.BookLoaded, book);
	    }

        public void onMessageReceived(int messageType, Book payload1)
        {
            if (messageType == (int) Events.BookLoaded)
            {
                showMainScene(payload1);
            }
        }
    }
}
