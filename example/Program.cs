/*
 * Runs the library's load-time initializers by reflection, then drives the path accessors on a
 * sample Shop. It reads a list entry and a dictionary entry by path, writes one value, and checks
 * whether two paths exist. It then lists the root's members, copies converted values from an
 * anonymous object, and reads and writes numbers. The initializers have to run first: the tests
 * expect ObjectDataAccessor.Instance to be null until they do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanbera.ObjectDataAccess;
using UnityEngine;

namespace Example
{
    class Item
    {
        public string name;
        public int price;
    }

    class Shop
    {
        public string owner = "Mira";
        public int Gold { get; set; } = 120;
        public List<Item> items = new List<Item> { new Item { name = "sword", price = 50 }, new Item { name = "shield", price = 35 } };
        public Dictionary<string, float> prices = new Dictionary<string, float> { ["potion"] = 2.5f };
    }

    static class Program
    {
        static void Main()
        {
            // Unity's part at load: call every [RuntimeInitializeOnLoadMethod] method of the library.
            foreach (MethodInfo method in typeof(ObjectDataAccessor).Assembly.GetTypes()
                .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(method => method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
            {
                // A static method needs no target, and the null argument array only fits methods
                // that take no parameters.
                method.Invoke(null, null);
            }

            // A game script's part.
            Shop shop = new Shop();
            Console.WriteLine($"items[last].name: {shop.GetObjectData("items[last].name")}");
            Console.WriteLine($"prices[potion]: {shop.GetObjectData("prices[potion]")}");

            shop.SetObjectData("items[0].name", "axe");
            Console.WriteLine($"after writing items[0].name: {shop.items[0].name}");

            // The out path reports how far the walk got; for a missing member it is expected to
            // show where it stopped.
            bool exists = shop.ExistsObjectData("items[first].price", out string path);
            Console.WriteLine($"exists {path}: {exists}");
            exists = shop.ExistsObjectData("items[first].weight", out path);
            Console.WriteLine($"exists {path}: {exists}");

            // An empty path lists the members of the root Shop itself.
            Console.WriteLine($"members: {string.Join(", ", shop.GetAvailableObjectData(""))}");

            // Gold is a string here but an int on Shop, so "300" has to be converted to 300 on the
            // copy.
            var offer = new { owner = "Tobin", Gold = "300" };
            ObjectDataAccessor.Instance.OverrideAWithB(shop, offer, new List<string> { "owner", "Gold" });
            Console.WriteLine($"after OverrideAWithB: owner {shop.owner}, Gold {shop.Gold}");

            Console.WriteLine($"items[1].price as int: {shop.GetObjectDataAsInt("items[1].price")}");
            // The tests expect a truncating cast to the member's type, so 99.9f is expected to
            // store 99, not 100.
            shop.SetObjectDataNumeric("Gold", 99.9f);
            Console.WriteLine($"Gold after SetObjectDataNumeric(99.9f): {shop.Gold}");
        }
    }
}
