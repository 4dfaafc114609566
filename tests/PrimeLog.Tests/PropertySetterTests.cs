/*
 * Exercises PropertySetter and PropertySetterCollection on a small Site type whose properties are
 * addressed by name or by dotted paths that go through Upstream. The steps checked are taking a
 * snapshot with GetCurrentState, comparing with CheckValues, applying with Set (which can also
 * return an inverse collection that restores the old values), and combining collections with
 * Merge.
 */
using Valmebex.CommonLib;
using Xunit;

namespace PrimeLog.Tests
{
    public class PropertySetterTests
    {
        public class Site
        {
            public string Name { get; set; }
            public int Interval { get; set; }
            public Site Upstream { get; set; }
        }

        [Fact]
        public void SetCheckSnapshotAndMergeOnFlatPaths()
        {
            Site site = new Site { Name = "Old", Interval = 15 };
            PropertySetterCollection setters = new PropertySetterCollection { new PropertySetter("Name", "Weir 3"), new PropertySetter("Interval", 5) };

            PropertySetterCollection before = setters.GetCurrentState(site);
            // This is false because the site still holds "Old" and 15.
            Assert.False(setters.CheckValues(site));
            PropertySetterCollection inverse;
            Assert.True(setters.Set(site, out inverse));
            Assert.Equal("Weir 3", site.Name);
            Assert.Equal(5, site.Interval);
            Assert.True(setters.CheckValues(site));

            Assert.True(inverse.Set(site));
            Assert.Equal("Old", site.Name);
            Assert.True(before.CheckValues(site));

            // Merge keeps this collection's setter when two paths collide, so "x" is dropped, and
            // it appends the new "Missing" path, which gives three entries.
            PropertySetterCollection merged = setters.Merge(new PropertySetterCollection { new PropertySetter("Name", "x"), new PropertySetter("Missing", 1) });
            Assert.Equal(3, merged.Count);
            Assert.Equal("Weir 3", merged[0].Value);
            // This is false because "Missing" names no property of Site.
            Assert.False(merged.Set(site));
        }
    

        [Fact]
        public void NestedPathsResolveToTheInnerProperty()
        {
            Site site = new Site { Name = "Outer", Upstream = new Site { Name = "Inner", Interval = 60 } };
            PropertySetter setter = new PropertySetter("Upstream.Interval", 30);

            PropertySetter before = setter.GetCurrentState(site);
            Assert.Equal(60, before.Value);
            Assert.True(setter.SetValue(site));
            Assert.Equal(30, site.Upstream.Interval);
            Assert.True(setter.CheckValue(site));
            Assert.True(before.SetValue(site));
            Assert.Equal(60, site.Upstream.Interval);

            System.Reflection.PropertyInfo info;
            // The PropertyInfo returned belongs to the last segment of the path, so its type is
            // string.
            Assert.True(PropertySetter.TryResolvePath("Upstream.Name", typeof(Site), out info));
            Assert.Equal(typeof(string), info.PropertyType);

            PropertySetter missing = new PropertySetter("Upstream.Missing", 1);
            Assert.False(missing.SetValue(site));
            Assert.False(missing.CheckValue(site));
            Assert.Null(missing.GetCurrentState(site));
            // Name resolves to string, which has no Name property, so this path cannot be
            // resolved.
            PropertySetter repeated = new PropertySetter("Name.Name", "x");
            Assert.False(repeated.CheckValue(site));
            Assert.Null(repeated.GetCurrentState(site));
            // A new Site has a null Upstream, so the path cannot be followed and SetValue returns
            // false.
            Assert.False(new PropertySetter("Upstream.Name", "x").SetValue(new Site()));
        }
    }
}
