// Stand-in for the JScript .NET runtime (Microsoft.JScript, Microsoft.JScript.Vsa): the members
// the compiled timeline calls. Late binding finds members by name through reflection and converts
// arguments as JScript does (boxed numbers to float, int or double, numbers to enums); overloads
// are picked by argument count, then by convertibility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.JScript.Vsa;

namespace Microsoft.JScript
{
    public enum JSToken { Minus = 47, GreaterThan = 57, LessThan = 58, Multiply = 64, Divide = 65, Modulo = 66 }

    [Flags] public enum JSFunctionAttributeEnum { None = 0, HasArguments = 1, HasThisObject = 2, IsNested = 4, HasStackFrame = 8, HasVarArgs = 16, HasEngine = 32 }

    [AttributeUsage(AttributeTargets.Method)]
    public class JSFunctionAttribute : Attribute
    {
        public JSFunctionAttribute(JSFunctionAttributeEnum value) { }
    }

    public interface IActivationObject
    {
        object GetDefaultThisObject();
    }

    public class ScriptObject
    {
        public VsaEngine engine;
    }

    public class GlobalScope : ScriptObject, IActivationObject
    {
        public GlobalScope(GlobalScope parent, VsaEngine engine) { this.engine = engine; }
        public object GetDefaultThisObject() => this;
    }

    /// <summary>A function the script declares; the compiled code calls the method itself.</summary>
    public class ScriptFunction
    {
        public readonly string Name;
        internal ScriptFunction(string name) { Name = name; }
    }

    public class JSLocalField
    {
        public readonly string Name;
        public JSLocalField(string name, RuntimeTypeHandle type, int slotNumber) { Name = name; }
    }

    public static class FunctionDeclaration
    {
        public static ScriptFunction JScriptFunctionDeclaration(RuntimeTypeHandle handle, string name, string methodName, string[] formalParameters,
            JSLocalField[] fields, bool mustSaveStackLocals, bool hasArgumentsObject, string text, object declaringObject, VsaEngine engine) =>
            new ScriptFunction(name);
    }

    /// <summary>Late binding looks members up on each object's own type, so an import has nothing to do.</summary>
    public static class Import
    {
        public static void JScriptImport(string name, VsaEngine engine) { }
    }

    public static class Try
    {
        public static object JScriptExceptionValue(object e, VsaEngine engine) =>
            e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
    }

    public static class MathObject
    {
        public static double cos(double x) => Math.Cos(x);
    }

    public static class Convert
    {
        public static object ToObject(object value, VsaEngine engine)
        {
            if (value == null) throw new NullReferenceException("Object required");
            return value;
        }

        public static double ToNumber(object value)
        {
            switch (value)
            {
                case null: return 0;
                case bool b: return b ? 1 : 0;
                // An empty string gives NaN here and hex text such as 0x10 fails to parse, whereas
                // JScript reads an empty string as 0 and 0x10 as 16.
                case string s: return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : double.NaN;
                case Enum e: return System.Convert.ToDouble(e, CultureInfo.InvariantCulture);
                case IConvertible c: return c.ToDouble(CultureInfo.InvariantCulture);
                default: return double.NaN;
            }
        }

        public static bool ToBoolean(object value) => ToBoolean(value, true);

        public static bool ToBoolean(object value, bool explicitConversion)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length > 0;
                case IConvertible c when c.GetTypeCode() != TypeCode.Object:
                    double d = ToNumber(value);
                    return d != 0 && !double.IsNaN(d);
                default: return true;
            }
        }

        static bool IsNumeric(Type t) => t.IsPrimitive && t != typeof(bool) && t != typeof(char) && t != typeof(IntPtr) || t == typeof(decimal);

        internal static bool Fits(object value, Type target)
        {
            if (value == null) return !target.IsValueType;
            if (target.IsInstanceOfType(value)) return true;
            return (IsNumeric(target) || target.IsEnum || target == typeof(bool)) && (IsNumeric(value.GetType()) || value is bool || value is Enum);
        }

        /// <summary>JScript's conversion of a value to the type a member takes.</summary>
        internal static object Coerce(object value, Type target)
        {
            if (value == null || target.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return Enum.ToObject(target, System.Convert.ToInt64(ToNumber(value)));
            if (target == typeof(bool)) return ToBoolean(value, false);
            // ChangeType rounds to the nearest integer, half to even, so 2.7 given to an int
            // becomes 3 and NaN throws OverflowException, whereas JScript truncates 2.7 to 2 and
            // takes NaN as 0; the enum case above rounds the same way.
            return System.Convert.ChangeType(ToNumber(value), target, CultureInfo.InvariantCulture);
        }
    }

    public class LateBinding
    {
        readonly string name;
        public object obj;

        public LateBinding(string name) { this.name = name; }

        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        public object Call(object[] arguments, bool construct, bool brackets, VsaEngine engine)
        {
            Type type = obj.GetType();
            MethodInfo[] candidates = type.GetMethods(Members).Where(m => m.Name == name && m.GetParameters().Length == arguments.Length).ToArray();
            MethodInfo method = candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) => Convert.Fits(arguments[i], p.ParameterType)).All(f => f));
            if (method == null)
                throw new MissingMethodException(type.FullName, name);
            ParameterInfo[] parameters = method.GetParameters();
            object[] converted = arguments.Select((a, i) => Convert.Coerce(a, parameters[i].ParameterType)).ToArray();
            try { return method.Invoke(method.IsStatic ? null : obj, converted); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public object GetNonMissingValue()
        {
            Type type = obj.GetType();
            FieldInfo field = type.GetField(name, Members);
            if (field != null) return field.GetValue(obj);
            PropertyInfo property = type.GetProperty(name, Members);
            if (property != null) return property.GetValue(obj, null);
            throw new MissingMemberException(type.FullName, name);
        }

        public void SetValue(object value)
        {
            Type type = obj.GetType();
            FieldInfo field = type.GetField(name, Members);
            if (field != null) { field.SetValue(obj, Convert.Coerce(value, field.FieldType)); return; }
            PropertyInfo property = type.GetProperty(name, Members);
            if (property == null) throw new MissingMemberException(type.FullName, name);
            property.SetValue(obj, Convert.Coerce(value, property.PropertyType), null);
        }

        /// <summary>Calls a value: with brackets, an element of an array.</summary>
        public static object CallValue(object thisObject, object value, object[] arguments, bool construct, bool brackets, VsaEngine engine)
        {
            if (brackets && value is Array array)
                return array.GetValue(arguments.Select(a => (int)Convert.ToNumber(a)).ToArray());
            // Only array elements are read; calling a function value throws here, whereas the
            // JScript runtime calls it.
            throw new NotSupportedException("Only array elements are called by value.");
        }
    }

    public class Relational
    {
        public Relational(int operatorTok) { }

        /// <summary>Negative when left is less, positive when greater, NaN when the two do not compare.</summary>
        public double EvaluateRelational(object left, object right)
        {
            double a = Convert.ToNumber(left), b = Convert.ToNumber(right);
            // Two strings are compared as numbers here, so "b" against "a" gives NaN, whereas
            // JScript compares two strings by their characters.
            return a < b ? -1 : a > b ? 1 : a == b ? 0 : double.NaN;
        }
    }

    public class Plus
    {
        public object EvaluatePlus(object left, object right) => DoOp(left, right);

        public static object DoOp(object left, object right)
        {
            if (left is string || right is string)
                return System.Convert.ToString(left, CultureInfo.InvariantCulture) + System.Convert.ToString(right, CultureInfo.InvariantCulture);
            return Convert.ToNumber(left) + Convert.ToNumber(right);
        }
    }

    public class NumericBinary
    {
        readonly JSToken op;
        public NumericBinary(int operatorTok) { op = (JSToken)operatorTok; }

        public object EvaluateNumericBinary(object left, object right)
        {
            double a = Convert.ToNumber(left), b = Convert.ToNumber(right);
            switch (op)
            {
                case JSToken.Minus: return a - b;
                case JSToken.Multiply: return a * b;
                case JSToken.Divide: return a / b;
                case JSToken.Modulo: return a % b;
                default: throw new NotSupportedException(op.ToString());
            }
        }
    }

    public class PostOrPrefixOperator
    {
        readonly int op;
        public PostOrPrefixOperator(int operatorTok) { op = operatorTok; }

        /// <summary>Makes the operand a number and returns it stepped: operator 1 is ++, any other --.</summary>
        public object EvaluatePostOrPrefix(ref object value)
        {
            double n = Convert.ToNumber(value);
            value = n;
            return op == 1 ? n + 1 : n - 1;
        }
    }
}

namespace Microsoft.JScript.Vsa
{
    public class VsaEngine
    {
        readonly Stack<ScriptObject> scopes = new Stack<ScriptObject>();

        /// <summary>A new engine whose global scope is on its stack; the named assemblies are loaded already.</summary>
        public static GlobalScope CreateEngineAndGetGlobalScope(bool fast, string[] assemblyNames)
        {
            VsaEngine engine = new VsaEngine();
            GlobalScope scope = new GlobalScope(null, engine);
            engine.PushScriptObject(scope);
            return scope;
        }

        public void PushScriptObject(ScriptObject scope) { scopes.Push(scope); }
        public ScriptObject PopScriptObject() => scopes.Pop();
        public ScriptObject ScriptObjectStackTop() => scopes.Peek();
    }
}
