/*
 * Holds vector map shapes as point arrays grouped by a style class, and reads or writes them with
 * BinaryFormatter. A nested SerializationBinder maps stored type names onto PointData and
 * List<PointData>, so the data binds to these types whatever namespace the stored names carry.
 * GetNativeSize measures the extent of all points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Tordaza.Windows.Forms
{
    [Serializable]
    public class PointData
    {
        /// <summary>
        /// Style tag that the map painter uses to choose fill and outline rules.
        /// </summary>
        public string CssClass { get; set; } = "";
        /// <summary>
        /// Each array is one polyline or polygon in map units.
        /// </summary>
        public List<PointF[]> Paths { get; set; } = new List<PointF[]>();
    }

    public class PointDataCollection
    {
        public PointDataCollection()
        {
            Data = new List<PointData>();
        }

        public PointDataCollection(IEnumerable<PointData> data)
        {
            Data = new List<PointData>();
            SetData(data);
        }

        /// <summary>
        /// Serializes Data
        /// </summary>
        /// <param name="targetPath"></param>
        public void SerializePointData(string targetPath)
        {
            using (Stream stream = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                IFormatter formatter = new BinaryFormatter();
                ((BinaryFormatter)formatter).AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                formatter.Binder = new PointDataTypeConvertor();
                formatter.Serialize(stream, Data);
                stream.Close();
            }
        }

        public void DeserializePointData(string sourcePath)
        {
            using (Stream stream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                DeserializePointData(stream);
                stream.Close();
            }
        }

        /// <summary>
        /// Replaces Data with the list read from the stream; if the stream holds anything other
        /// than a List&lt;PointData&gt;, the cast throws.
        /// </summary>
        public void DeserializePointData(Stream stream)
        {
            List<PointData> paths = new List<PointData>();
            IFormatter formatter = new BinaryFormatter();
            ((BinaryFormatter)formatter).AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
            formatter.Binder = new PointDataTypeConvertor();
            paths = (List<PointData>)formatter.Deserialize(stream);
            SetData(paths);

        }

        public SizeF GetNativeSize()
        {
            // The bounds start at 0, so the origin is always included: points spanning x 10 to 50
            // give a width of 50, not 40, and empty data gives SizeF(0, 0).
            float xmin = 0, ymin = 0, xmax = 0, ymax = 0;
            foreach (var value in Data)
            {
                foreach (var points in value.Paths)
                {
                    foreach (var p in points)
                    {
                        if (p.X < xmin) xmin = p.X;
                        if (p.X > xmax) xmax = p.X;
                        if (p.Y < ymin) ymin = p.Y;
                        if (p.Y > ymax) ymax = p.Y;
                    }
                }
            }
            return new SizeF(xmax - xmin, ymax - ymin);
        }

        public List<PointData> Data { get; }

        /// <summary>
        /// Data is a getter-only list, so it is cleared and refilled in place.
        /// </summary>
        public void SetData(IEnumerable<PointData> data)
        {
            Data.Clear();
            foreach (var d in data) Data.Add(d);
        }

        private class PointDataTypeConvertor : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Any type name containing .PointData after its first character binds here, and a
                // System.Collections.Generic name holding it becomes List<PointData>; every other
                // name returns null.
                string resultTypeName = ".PointData";
                if (typeName.IndexOf(resultTypeName) > 0)
                {
                    if (typeName.StartsWith("System.Collections.Generic"))
                        return typeof(List<PointData>);
                    return typeof(PointData);
                }

                return null;
            }


        }


    }
}
