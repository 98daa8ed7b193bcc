/*
 * Five static groups hold no values themselves. Each property passes its own name through
 * CallerMemberName, so every read or write goes straight to PlayerPrefs under the group's key plus
 * that name, and every write is saved at once. The items from GetMiniGame, GetThief and
 * GetShopItem are built fresh on each call and share values only through those keys, so any number
 * of them for one name stay in step.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using FenveFen;

/// <summary>
/// The saved game. Every value is read from and written to PlayerPrefs at once, under its path
/// after "Progress." (e.g. "game.stars", "thiefs.Dog.Caught", "miniGames.2.BestResult").
/// </summary>
public static class Progress
{
    public static Game game = new Game();
    public static Tutorial tutorial = new Tutorial();
    public static MiniGames miniGames = new MiniGames();
    public static Thiefs thiefs = new Thiefs();
    public static Shop shop = new Shop();

    /// <summary>
    /// Back to a new game: stage 1, sound and music on, nothing caught, bought or seen.
    /// </summary>
    public static void ResetProgress()
    {
        // Each chained assignment runs every setter in turn, so each key is written and saved on
        // its own.
        game.thief = game.preScena = "";
        game.stars = game.exp = 0;
        // The same as the getter's default, so a reset game reads like one never saved.
        game.InxThiefs = -1;
        game.isSound = game.isMusic = true;
        game.isGift = false;
        game.onShopClick = Scenes.Office;
        tutorial.isTutorialOffice = tutorial.isTutorialMiniGame1 = tutorial.isTutorialMiniGame2 = false;
        tutorial.isTutorialMiniGame4 = tutorial.isTutorialPlayVideo = tutorial.isTutorialShopReal = false;
        miniGames.CurentMiniGames = 1;
        // Only mini-games 1 to 5 have their best result cleared.
        for (int i = 1; i <= 5; i++)
        {
            miniGames.GetMiniGame(i).BestResult = 0;
        }
        // These must match the Thiefs and Shop property names, since both reach the same keys.
        foreach (string name in new[] { "Batman", "Clown", "Dog", "Giraffe", "Raccoon" })
        {
            // These are two separate ThiefItem objects, but both use the key prefix "thiefs." plus
            // the name, so both writes land on one thief.
            thiefs.GetThief(name).Caught = thiefs.GetThief(name).ObjectAvailable = false;
            shop.GetShopItem(name).Bought = false;
        }
        // Gold has only Bought cleared and Silver only count; Gold's count and Silver's Bought are
        // left as they are.
        shop.Gold.Bought = false;
        shop.Silver.count = 0;
    }

    /// <summary>
    /// A group of saved values, each kept under "key.member".
    /// </summary>
    public class Saved
    {
        readonly string key;

        public Saved(string key)
        {
            // The dot is added here, so a subclass passes its prefix without one: "miniGames." + 3
            // becomes "miniGames.3.".
            this.key = key + ".";
        }

        /// <summary>
        /// The compiler fills name with the calling member, which inside a property accessor is the
        /// property's name, so Game.stars reads "game.stars" and gets def when the key is absent.
        /// </summary>
        protected int GetInt(int def, [CallerMemberName] string name = "")
        {
            return PlayerPrefs.GetInt(key + name, def);
        }

        /// <summary>
        /// Saves after every single write, so a set value is flushed at once.
        /// </summary>
        protected void SetInt(int value, [CallerMemberName] string name = "")
        {
            PlayerPrefs.SetInt(key + name, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Stored as 1 or 0; any saved number other than 1 reads as false, whatever def is.
        /// </summary>
        protected bool GetBool(bool def = false, [CallerMemberName] string name = "")
        {
            return GetInt(def ? 1 : 0, name) == 1;
        }

        protected void SetBool(bool value, [CallerMemberName] string name = "")
        {
            SetInt(value ? 1 : 0, name);
        }

        protected string GetString([CallerMemberName] string name = "")
        {
            return PlayerPrefs.GetString(key + name, "");
        }

        protected void SetString(string value, [CallerMemberName] string name = "")
        {
            PlayerPrefs.SetString(key + name, value);
            PlayerPrefs.Save();
        }
    }

    public class Game : Saved
    {
        public Game() : base("game") { }

        /// <summary>
        /// The current thief's name ("" until stage 1 picks one).
        /// </summary>
        public string thief { get { return GetString(); } set { SetString(value); } }
        public string preScena { get { return GetString(); } set { SetString(value); } }
        public int stars { get { return GetInt(0); } set { SetInt(value); } }
        public int exp { get { return GetInt(0); } set { SetInt(value); } }
        /// <summary>
        /// Index of the current thief in stage 1's order; -1 makes the first pick Dog.
        /// </summary>
        public int InxThiefs { get { return GetInt(-1); } set { SetInt(value); } }
        /// <summary>
        /// Sound and music count as on until set; isGift counts as off.
        /// </summary>
        public bool isSound { get { return GetBool(true); } set { SetBool(value); } }
        public bool isMusic { get { return GetBool(true); } set { SetBool(value); } }
        public bool isGift { get { return GetBool(); } set { SetBool(value); } }
        public Scenes onShopClick { get { return (Scenes)GetInt((int)Scenes.Office); } set { SetInt((int)value); } }
    }

    public class Tutorial : Saved
    {
        public Tutorial() : base("tutorial") { }

        public bool isTutorialOffice { get { return GetBool(); } set { SetBool(value); } }
        public bool isTutorialMiniGame1 { get { return GetBool(); } set { SetBool(value); } }
        public bool isTutorialMiniGame2 { get { return GetBool(); } set { SetBool(value); } }
        public bool isTutorialMiniGame4 { get { return GetBool(); } set { SetBool(value); } }
        public bool isTutorialPlayVideo { get { return GetBool(); } set { SetBool(value); } }
        public bool isTutorialShopReal { get { return GetBool(); } set { SetBool(value); } }
    }

    public class MiniGames : Saved
    {
        public MiniGames() : base("miniGames") { }

        /// <summary>
        /// The stage, 1 to 6 (6 is the finish preview).
        /// </summary>
        public int CurentMiniGames { get { return GetInt(1); } set { SetInt(value); } }

        /// <summary>
        /// The next stage; after 6 it starts again at 1.
        /// </summary>
        public void NextMiniGames()
        {
            // Steps 1, 2 … 5, 6, then 6 % 6 + 1 = 1; a saved value out of range is pulled back in,
            // e.g. 0 becomes 1 and 7 becomes 2.
            CurentMiniGames = CurentMiniGames % 6 + 1;
        }

        public MiniGame GetMiniGame(int number)
        {
            // A new object on each call; it holds only its key, so one kept across a reset still
            // reads the reset values.
            return new MiniGame(number);
        }
    }

    public class MiniGame : Saved
    {
        public MiniGame(int number) : base("miniGames." + number) { }

        /// <summary>
        /// The most stars one round of this mini-game gave (MessageModel keeps it).
        /// </summary>
        public int BestResult { get { return GetInt(0); } set { SetInt(value); } }
    }

    public class Thiefs : Saved
    {
        public Thiefs() : base("thiefs") { }

        public ThiefItem Batman { get { return GetThief("Batman"); } }
        public ThiefItem Clown { get { return GetThief("Clown"); } }
        public ThiefItem Dog { get { return GetThief("Dog"); } }
        public ThiefItem Giraffe { get { return GetThief("Giraffe"); } }
        public ThiefItem Raccoon { get { return GetThief("Raccoon"); } }

        public ThiefItem GetThief(string name)
        {
            return new ThiefItem(name);
        }
    }

    public class ThiefItem : Saved
    {
        /// <summary>
        /// Any name gets its own keys under "thiefs.&lt;name&gt;."; a name never saved starts with
        /// both flags false.
        /// </summary>
        public ThiefItem(string name) : base("thiefs." + name) { }

        public bool Caught { get { return GetBool(); } set { SetBool(value); } }
        /// <summary>
        /// Whether the player holds the tool that arrests this thief.
        /// </summary>
        public bool ObjectAvailable { get { return GetBool(); } set { SetBool(value); } }
    }

    public class Shop : Saved
    {
        public Shop() : base("shop") { }

        public ShopItem Batman { get { return GetShopItem("Batman"); } }
        public ShopItem Clown { get { return GetShopItem("Clown"); } }
        public ShopItem Dog { get { return GetShopItem("Dog"); } }
        public ShopItem Giraffe { get { return GetShopItem("Giraffe"); } }
        public ShopItem Raccoon { get { return GetShopItem("Raccoon"); } }
        public ShopItem Gold { get { return GetShopItem("Gold"); } }
        /// <summary>
        /// Magnifiers, counted.
        /// </summary>
        public ShopItem Silver { get { return GetShopItem("Silver"); } }

        public ShopItem GetShopItem(string name)
        {
            return new ShopItem(name);
        }
    }

    public class ShopItem : Saved
    {
        /// <summary>
        /// Every item has both keys; which one is used depends on the item, e.g. Silver's count or
        /// a thief tool's Bought.
        /// </summary>
        public ShopItem(string name) : base("shop." + name) { }

        public bool Bought { get { return GetBool(); } set { SetBool(value); } }
        public int count { get { return GetInt(0); } set { SetInt(value); } }
    }
}
