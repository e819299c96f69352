// Stand-in for the package "Legivel" (YAML to F# types; not served by any registry here),
// written from its callers in this tree (src/Adapters/SpriteSheetParsing.cs).
// Only the members used there, plus the entry point a resource manager calls:
//     Serialization.Deserialize<T>(yaml) : FSharpList<DeserializeResult<T>>   (one result per YAML document)
// The YAML parsing is handed on to YamlDotNet. A mapping becomes a record (a decompiled
// F# record: a class whose constructor takes all fields) by calling the public constructor
// whose parameter names match the mapping's keys (case-insensitive); scalars are converted
// to the parameter types. Missing keys are allowed only for FSharpOption parameters (None).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using YamlDotNet.Core;
using YamlDotNet.RepresentationModel;

namespace Legivel.Serialization
{
    public sealed class SuccessInfo<T>
    {
        public SuccessInfo(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }

    public sealed class ErrorInfo
    {
        public ErrorInfo(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public override string ToString() => Message;
    }

    /// <summary>The F# union `Success of SuccessInfo&lt;T&gt; | Error of ErrorInfo`, as it decompiles.</summary>
    public abstract class DeserializeResult<T>
    {
        public static class Tags
        {
            public const int Success = 0;
            public const int Error = 1;
        }

        private DeserializeResult()
        {
        }

        public abstract int Tag { get; }
        public bool IsSuccess => Tag == Tags.Success;
        public bool IsError => Tag == Tags.Error;

        public static DeserializeResult<T> NewSuccess(SuccessInfo<T> item) => new Success(item);
        public static DeserializeResult<T> NewError(ErrorInfo item) => new Error(item);

        public sealed class Success : DeserializeResult<T>
        {
            internal Success(SuccessInfo<T> item)
            {
                Item = item;
            }

            public SuccessInfo<T> Item { get; }
            public override int Tag => Tags.Success;
            public override string ToString() => "Success " + Item.Data;
        }

        public sealed class Error : DeserializeResult<T>
        {
            internal Error(ErrorInfo item)
            {
                Item = item;
            }

            public ErrorInfo Item { get; }
            public override int Tag => Tags.Error;
            public override string ToString() => "Error " + Item;
        }
    }

    public static class Serialization
    {
        /// <summary>One result per document of the YAML text (a single Error if the text does not parse or has no document).</summary>
        public static FSharpList<DeserializeResult<T>> Deserialize<T>(string yaml)
        {
            var stream = new YamlStream();
            try
            {
                stream.Load(new StringReader(yaml ?? ""));
            }
            catch (YamlException e)
            {
                return ListModule.OfSeq(new[] { DeserializeResult<T>.NewError(new ErrorInfo("YAML parse error: " + e.Message)) });
            }
            if (stream.Documents.Count == 0)
                return ListModule.OfSeq(new[] { DeserializeResult<T>.NewError(new ErrorInfo("YAML text has no document")) });

            var results = new List<DeserializeResult<T>>();
            foreach (YamlDocument document in stream.Documents)
            {
                try
                {
                    var data = (T)Convert(document.RootNode, typeof(T), "");
                    results.Add(DeserializeResult<T>.NewSuccess(new SuccessInfo<T>(data)));
                }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException || e is ArgumentException)
                {
                    results.Add(DeserializeResult<T>.NewError(new ErrorInfo(e.Message)));
                }
            }
            return ListModule.OfSeq(results);
        }

        private static bool IsNull(YamlNode node) =>
            node == null
            || node is YamlScalarNode s && s.Style == YamlDotNet.Core.ScalarStyle.Plain
               && (s.Value == null || s.Value == "" || s.Value == "~" || s.Value.Equals("null", StringComparison.OrdinalIgnoreCase));

        private static string Where(YamlNode node, string path) =>
            (path == "" ? "document root" : "'" + path + "'") + " (line " + node.Start.Line + ")";

        private static object Convert(YamlNode node, Type type, string path)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(FSharpOption<>))
            {
                if (IsNull(node))
                    return null; // None
                object value = Convert(node, type.GetGenericArguments()[0], path);
                return type.GetMethod("Some", BindingFlags.Public | BindingFlags.Static).Invoke(null, new[] { value });
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (IsNull(node))
            {
                if (type.IsValueType && underlying == null)
                    throw new FormatException("null given for " + type.Name + " at " + Where(node, path));
                return null;
            }
            if (underlying != null)
                type = underlying;

            if (node is YamlScalarNode scalar)
                return ConvertScalar(scalar, type, path);
            if (node is YamlSequenceNode sequence)
                return ConvertSequence(sequence, type, path);
            if (node is YamlMappingNode mapping)
                return ConvertMapping(mapping, type, path);
            throw new FormatException("unsupported YAML node at " + Where(node, path));
        }

        private static object ConvertScalar(YamlScalarNode scalar, Type type, string path)
        {
            string text = scalar.Value;
            try
            {
                if (type == typeof(string) || type == typeof(object))
                    return text;
                if (type == typeof(bool))
                {
                    if (text.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
                    if (text.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
                    throw new FormatException("'" + text + "' is not a boolean");
                }
                if (type.IsEnum)
                    return Enum.Parse(type, text, true);
                if (type.IsPrimitive || type == typeof(decimal))
                    return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                throw new FormatException("cannot read '" + text + "' as " + type.Name + " at " + Where(scalar, path) + ": " + e.Message);
            }
            throw new FormatException("a scalar cannot become " + type.Name + " at " + Where(scalar, path));
        }

        private static object ConvertSequence(YamlSequenceNode sequence, Type type, string path)
        {
            Type element;
            if (type.IsArray)
                element = type.GetElementType();
            else if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(FSharpList<>)
                     || type.GetGenericTypeDefinition() == typeof(List<>)
                     || type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                     || type.GetGenericTypeDefinition() == typeof(IList<>)
                     || type.GetGenericTypeDefinition() == typeof(IReadOnlyList<>)))
                element = type.GetGenericArguments()[0];
            else
                throw new FormatException("a sequence cannot become " + type.Name + " at " + Where(sequence, path));

            var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            int i = 0;
            foreach (YamlNode child in sequence.Children)
                items.Add(Convert(child, element, path + "[" + i++ + "]"));

            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            if (type.GetGenericTypeDefinition() == typeof(FSharpList<>))
                return typeof(ListModule).GetMethod("OfSeq").MakeGenericMethod(element).Invoke(null, new object[] { items });
            return items;
        }

        private static object ConvertMapping(YamlMappingNode mapping, Type type, string path)
        {
            var fields = new Dictionary<string, YamlNode>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in mapping.Children)
            {
                if (!(entry.Key is YamlScalarNode key))
                    throw new FormatException("non-scalar key at " + Where(entry.Key, path));
                fields[key.Value] = entry.Value;
            }

            // The public constructor all of whose parameters are given (or optional), taking the most keys.
            ConstructorInfo best = null;
            int bestMatched = -1;
            foreach (ConstructorInfo ctor in type.GetConstructors())
            {
                ParameterInfo[] ps = ctor.GetParameters();
                if (!ps.All(p => fields.ContainsKey(p.Name) || IsOption(p.ParameterType)))
                    continue;
                int matched = ps.Count(p => fields.ContainsKey(p.Name));
                if (matched > bestMatched)
                {
                    best = ctor;
                    bestMatched = matched;
                }
            }
            if (best == null)
            {
                string expected = string.Join("; ", type.GetConstructors().Select(c =>
                    "(" + string.Join(", ", c.GetParameters().Select(p => p.Name)) + ")"));
                throw new FormatException("keys (" + string.Join(", ", fields.Keys) + ") at " + Where(mapping, path)
                    + " match no constructor of " + type.Name + ": " + expected);
            }

            object[] args = best.GetParameters()
                .Select(p => fields.TryGetValue(p.Name, out YamlNode value)
                    ? Convert(value, p.ParameterType, path == "" ? p.Name : path + "." + p.Name)
                    : null) // FSharpOption: None
                .ToArray();
            return best.Invoke(args);
        }

        private static bool IsOption(Type type) =>
            type.IsGenericType && type.GetGenericTypeDefinition() == typeof(FSharpOption<>);
    }
}
