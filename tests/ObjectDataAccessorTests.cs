/*
 * Checks the path accessors against a small Hero graph. It covers reads and writes through list
 * indexes ([1], [first], [last], [any]) and dictionary keys, and existence checks that report
 * where a path broke. It also covers member listing, copying converted members, and numeric reads
 * and writes that keep the member's type. xUnit builds a new test class for every test, so each
 * test gets a fresh hero, and the constructor reruns the load-time initializers first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanbera.ObjectDataAccess;
using UnityEngine;
using Xunit;

// Instance is static, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObjectDataAccess.Tests
{
    public class ObjectDataAccessorTests
    {
        class Hero
        {
            public string name = "hero";
            public int Level { get; set; } = 3;
            public static int count = 7;
            public float speed = 2.9f;
            public Hero companion = null;
            public List<Hero> party = new List<Hero>();
            public Dictionary<string, int> stats = new Dictionary<string, int> { ["hp"] = 10 };
        }

        /// <summary>
        /// The inner initializer writes into b's existing stats dictionary through its indexer,
        /// replacing 10 with 20, so party[last].stats[hp] reading 20 proves the last entry was
        /// taken.
        /// </summary>
        Hero hero = new Hero
        {
            party = new List<Hero> { new Hero { name = "a" }, new Hero { name = "b", stats = { ["hp"] = 20 } } }
        };

        public ObjectDataAccessorTests()
        {
            // Reloading in every test keeps Instance set even after StartSetsTheInstance has
            // cleared it, whatever order the tests run in.
            Load();
        }

        /// <summary>
        /// Plays Unity's part at load: calls every [RuntimeInitializeOnLoadMethod] method of the library.
        /// </summary>
        static void Load()
        {
            foreach (MethodInfo method in typeof(ObjectDataAccessor).Assembly.GetTypes()
                .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(method => method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
            {
                method.Invoke(null, null);
            }
        }

        [Fact]
        public void StartSetsTheInstance()
        {
            ObjectDataAccessor.SetSingleton(null);
            Assert.Null(ObjectDataAccessor.Instance);

            Load();

            Assert.IsType<ObjectDataAccessorReflection>(ObjectDataAccessor.Instance);
        }

        [Fact]
        public void ReadsByPath()
        {
            Assert.Equal(20, ObjectDataAccessor.Instance.Get(hero, "party[last].stats[hp]"));
            Assert.Equal("b", hero.GetObjectData<string>("party[1].name"));
            // A null link in the middle of a path is expected to yield null, not throw.
            Assert.Null(hero.GetObjectData("companion.name"));

            bool reachedLast = false;
            // [any] picks an entry at random, so this retries until "b" comes up; with two
            // entries, missing it 200 times has odds of 0.5^200.
            for (int i = 0; i < 200 && !reachedLast; i++)
            {
                reachedLast = (string)hero.GetObjectData("party[any].name") == "b";
            }
            Assert.True(reachedLast);
        }

        [Fact]
        public void WritesByPath()
        {
            hero.SetObjectData("party[1].name", "c");

            Assert.Equal("c", hero.party[1].name);
        }

        [Fact]
        public void ChecksAPath()
        {
            Assert.True(hero.ExistsObjectData("party[0].name", out string _));
            Assert.False(hero.ExistsObjectData("companion.name", out string path));
            // The expected path marks the null member as "(null)", showing where the walk stopped.
            Assert.Equal(".companion(null).name", path);
            Assert.False(hero.ExistsObjectData("nothing", out string _));
        }

        [Fact]
        public void ListsMembers()
        {
            List<string> members = hero.GetAvailableObjectData("");

            Assert.Contains("name", members);
            Assert.Contains("Level", members);
            Assert.Contains("count", members);
        }

        [Fact]
        public void OverridesAWithBConvertedToAsTypes()
        {
            // Name is absent from b, so the listed "name" must leave hero.name as is; "1.25" has
            // to parse to 1.25f.
            var b = new { Level = "6", speed = "1.25" };

            ObjectDataAccessor.Instance.OverrideAWithB(hero, b, new List<string> { "Level", "name", "speed" });

            Assert.Equal(6, hero.Level);
            Assert.Equal("hero", hero.name);
            Assert.Equal(1.25f, hero.speed);
        }

        [Fact]
        public void ReadsANumber()
        {
            // A float is truncated (2.9 gives 2), and a non-numeric member reads as 0.
            Assert.Equal(2, hero.GetObjectDataAsInt("speed"));
            Assert.Equal(3f, hero.GetObjectDataAsFloat("Level"));
            Assert.Equal(0, hero.GetObjectDataAsInt("name"));
        }

        [Fact]
        public void WritesANumberKeepingTheMembersType()
        {
            hero.SetObjectDataNumeric("Level", 4.7f);
            hero.SetObjectDataNumber("speed", 5);
            // A numeric write to a string member is expected to leave it unchanged.
            hero.SetObjectDataNumeric("name", 1f);

            Assert.Equal(4, hero.Level);
            Assert.Equal(5f, hero.speed);
            Assert.Equal("hero", hero.name);
        }

        [Fact]
        public void IndexAndCastRules()
        {
            // Assert.Throws needs exactly System.Exception, so an index past the end must raise
            // that type, not a subclass.
            Assert.Throws<Exception>(() => ObjectDataAccessor.Instance.Get(hero, "party[5]"));
            Assert.Null(hero.GetObjectData("party[0].party[first]"));
            Assert.Equal(0, hero.GetObjectData<int>("name"));
        }
    }
}
