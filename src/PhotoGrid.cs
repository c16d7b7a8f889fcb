using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace Myapp
{
  public class PhotoGrid : Grid
  {
    private int _maxColumns = 2;
    /// <summary>
    /// The default row height equals the image HeightRequest, so a tile fills its row.
    /// </summary>
    private float _tileHeight = App.WebviewH3;
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create<PhotoGrid, object>(p => p.CommandParameter, null);

    public static readonly BindableProperty CommandProperty = BindableProperty.Create<
      PhotoGrid, System.Windows.Input.ICommand>(p => p.Command, null);
	
    //Default constructor, builds grid with correct number of columns
    public PhotoGrid()
        : base()
    {
        //Add correct number of column definitions
        for (int i = 0; i < MaxColumns; i++)
            this.ColumnDefinitions.Add(new ColumnDefinition());
    }

    //The datatemplate defining the layout for a photo
    public Type ItemTemplate { get; set; }
	
    public object CommandParameter
    {
      get { return base.GetValue(CommandParameterProperty); }
      set { base.SetValue(CommandParameterProperty, value); }
    }
	
    public System.Windows.Input.ICommand Command
    {
      get { return (System.Windows.Input.ICommand)base.GetValue(CommandProperty); }
      set { base.SetValue(CommandProperty, value); }
    }
	
    //Maximum number of columns      
    public int MaxColumns
    {
        get { return _maxColumns; }
        set { _maxColumns = value; }
    }

    //The height of each photo tile in the view
    public float TileHeight
    {
        get { return _tileHeight; }
        set { _tileHeight = value; }
    }

    // Periksa: http://forums.xamarin.com/discussion/23252/problem-with-tapgesturerecognizercommand-for-images
    async public Task BuildTiles<T>(IEnumerable<T> tiles)
    {
      Layout tile;

      //Clear any existing rows and tiles
      if (RowDefinitions.Any())
        RowDefinitions.Clear();
      Children.Clear();

      // Reuses the list when the input already is one, so the sequence is enumerated at most once.
      var itemList = tiles as IList<T> ?? tiles.ToList();

      //calculate number of rows needed to display all tiles, then add to grid
      var numRows = Math.Ceiling((float)itemList.Count / MaxColumns);
      for (int i = 0; i < numRows; i++)
        RowDefinitions.Add(new RowDefinition { Height = TileHeight });

      var itemCount = 0;
      while (itemCount < itemList.Count)
      {
        //Determine the position column of the item in grid
        var gridColumn = itemCount % MaxColumns;

        //Determine the position row of the item in grid
        var gridRow = (int)Math.Floor((float)itemCount / MaxColumns);

        //Create a new grid tile, passing in the current photo object
        tile = await BuildTile(itemList[itemCount]);

        //Add the tile to the grid, with the correct row and column position
        Children.Add(tile, gridColumn, gridRow);

        //Move to next position in main layout
        itemCount++;
      }
    }

    async Task<Layout> BuildTile(object item)
    {
      // The tile views are built inside Task.Run and added to Children after the await.
      return await Task.Run(() =>
      {
        var tile = new AbsoluteLayout { Padding = new Thickness(0, 0, 0, 0) };

        var imageView = new Mybigimage
        {
          BackgroundColor = Color.White,
          Aspect = Aspect.AspectFill,
          VerticalOptions = LayoutOptions.Start,
          HorizontalOptions = LayoutOptions.Start,
          WidthRequest = App.WebviewW1,
          HeightRequest = App.WebviewH3,
          Source = ((Photo)item).image,
        };
        // The flag All with bounds (0, 0, 1, 1) makes the image cover the whole tile.
        AbsoluteLayout.SetLayoutFlags(imageView, AbsoluteLayoutFlags.All);
        AbsoluteLayout.SetLayoutBounds(imageView, new Rectangle(0, 0, 1, 1));
        tile.Children.Add(imageView);

        // Periksa: http://forums.xamarin.com/discussion/20464/fonttemplate-java-lang-outofmemoryerror
        if (Device.OS == TargetPlatform.WinPhone)
        {
            var textLabel = new Label
            {
              YAlign = TextAlignment.Start,
              XAlign = TextAlignment.Start,
              TextColor = Color.White,
              Text = ((Photo)item).store,
            };
            AbsoluteLayout.SetLayoutFlags(textLabel, AbsoluteLayoutFlags.PositionProportional);
            // The caption is positioned proportionally near the bottom-left corner and sized to
            // its text.
            AbsoluteLayout.SetLayoutBounds(textLabel, new Rectangle(0.05f, 0.95f, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            tile.Children.Add(textLabel);
        }
        else 
        {
            var textLabel = new Label
            {
              YAlign = TextAlignment.Start,
              XAlign = TextAlignment.Start,
              TextColor = Color.White,
              Font = Device.OnPlatform(Font.SystemFontOfSize(App.FNano, FontAttributes.Bold), Font.SystemFontOfSize(App.FNano, FontAttributes.Bold), Font.SystemFontOfSize(App.FMicro, FontAttributes.Bold)),
              Text = ((Photo)item).store,
            };
            AbsoluteLayout.SetLayoutFlags(textLabel, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(textLabel, new Rectangle(0.05f, 0.95f, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            tile.Children.Add(textLabel);
        }

        // A tap both runs the bound Command with the photo as parameter and raises Tapped below.
        var tgr = new TapGestureRecognizer
        {
          Command = Command,
          CommandParameter = item,
        };
        tgr.Tapped += (sender, e) =>
        {
          // Clears the flag that ListPhoto.OnDisappearing checks, so that page skips its ShowMe
          // call during this navigation.
          Helpers.Settings.ShowMe = false;

          var next = new DetailPhoto();
          next.BindingContext = item;
          Navigation.PushAsync(next);
        };
        tile.GestureRecognizers.Add(tgr);

        return tile;
      });
    }

		// Persen -> Ukuran Real
		int PMultiChange(int source)
		{
			// The cast truncates toward zero; with PMulti 1.5, 7 becomes 10.
			return (int)(source * App.PMulti);
		}
  }
}
