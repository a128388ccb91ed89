// Stand-in for PostSharp's build-time weaving: a Fody weaver that weaves the project's own
// ObraZo.Utils.Aop aspects into the classes that carry them, the way the hand-woven classes
// (WaterBody, WFDVariable, EditableObjectUnique) show it. What the aspects do at run time lives
// in ObraZo.Utils.Aop; the woven code only calls it.
//
// - [Entity] (also inherited from a base class): the topmost entity class of a chain that holds no
//   aspect yet gets a field __aspect, a protected __GetAspect() that makes the aspect on first use
//   (EntityAttribute.CreateAspect), and INotifyPropertyChange / INotifyCollectionChange whose
//   events and flags forward to the aspect. Event members the class already declares as field-like
//   events are kept and raised from the aspect's events. Every property setter (not
//   [NoNotifyPropertyChange], not an override calling its base setter) calls
//   FirePropertyChanging(name) before and FirePropertyChanged(name, value) after its body, on the
//   aspect reached through __GetAspect() of the class or a base class, or through
//   IProtectedInterface<IFirePropertyChange> of a hand-woven base (WFDVariable). A class that holds
//   a hand-woven __aspect field without __GetAspect (WaterBody) is left alone.
// - [EditAction] / [EditValueSameAsAbove] on a property setter or method: the body runs between
//   EditActionAttribute.BeginEditAction and EndEditAction (try/finally), outside the change events.
// - [InvokeRequired] on a void method: starts with InvokeRequiredAttribute.InvokeOnControlThread,
//   which runs the method on the control's thread and makes the woven call return.

using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

/// <summary>
/// Execute resolves ObraZo.Utils and, through that assembly's references, PostSharp, and stops with
/// a warning when either is missing. It then caches the aspect, interface and attribute types that
/// the later steps read, and passes every type of the module that is not an interface to WeaveType.
/// WeaveType handles each type once, tracked in woven, and weaves a base class of the same module
/// before its derived class, so FindAspectSource finds the __GetAspect just added to that base.
/// Entity weaving either reuses such a getter or the credentials of a base or adds the aspect to
/// the class itself.
/// </summary>
public class ModuleWeaver : BaseModuleWeaver
{
    private const string AopNamespace = "ObraZo.Utils.Aop";

    private static readonly string[] EventNames = { "PropertyChanging", "PropertyChanged", "CollectionChanging", "CollectionChanged" };

    private TypeDefinition entityAttribute;
    private TypeDefinition fireInterface;
    private TypeDefinition notifyPropertyChange;
    private TypeDefinition notifyCollectionChange;
    private TypeDefinition protectedInterface;
    private TypeDefinition instanceLevelAspect;
    private TypeDefinition editActionAttribute;
    private TypeDefinition invokeRequiredAttribute;

    private readonly Dictionary<TypeDefinition, bool> woven = new Dictionary<TypeDefinition, bool>();

    public override IEnumerable<string> GetAssembliesForScanning()
    {
        return new[] { "mscorlib", "netstandard" };
    }

    public override bool ShouldCleanReference
    {
        get { return false; }
    }

    public override void Execute()
    {
        var utils = ResolveReferenced(ModuleDefinition, "ObraZo.Utils");
        var postSharp = utils == null ? null : ResolveReferenced(utils.MainModule, "PostSharp");
        if (utils == null || postSharp == null)
        {
            WriteWarning("ObraZo.Utils or PostSharp is not referenced: nothing woven.");
            return;
        }

        entityAttribute = utils.MainModule.GetType(AopNamespace + ".EntityAttribute");
        fireInterface = utils.MainModule.GetType(AopNamespace + ".NotifyPropertyChange.IFirePropertyChange");
        notifyPropertyChange = utils.MainModule.GetType("ObraZo.Utils.INotifyPropertyChange");
        notifyCollectionChange = utils.MainModule.GetType("ObraZo.Utils.Collections.INotifyCollectionChange");
        editActionAttribute = utils.MainModule.GetType(AopNamespace + ".EditActionAttribute");
        invokeRequiredAttribute = utils.MainModule.GetType(AopNamespace + ".InvokeRequiredAttribute");
        protectedInterface = postSharp.MainModule.GetType("PostSharp.Laos.IProtectedInterface`1");
        instanceLevelAspect = postSharp.MainModule.GetType("PostSharp.Aspects.InstanceLevelAspect");

        foreach (var type in ModuleDefinition.GetTypes().Where(t => t.IsClass && !t.IsInterface).ToList())
        {
            WeaveType(type);
        }
    }

    /// <summary>
    /// The assembly of that name referenced by the module (or found beside the references of a
    /// module that uses it only through its base classes).
    /// </summary>
    private AssemblyDefinition ResolveReferenced(ModuleDefinition module, string name)
    {
        var reference = module.AssemblyReferences.FirstOrDefault(r => r.Name == name) ?? new AssemblyNameReference(name, null);
        try
        {
            return ModuleDefinition.AssemblyResolver.Resolve(reference);
        }
        catch (AssemblyResolutionException)
        {
            return null;
        }
    }

    private void WeaveType(TypeDefinition type)
    {
        if (woven.ContainsKey(type))
        {
            return;
        }
        woven[type] = true;

        // base classes in this module first, so a derived class finds their aspect
        var baseDefinition = type.BaseType == null ? null : type.BaseType.Resolve();
        if (baseDefinition != null && baseDefinition.Module == ModuleDefinition)
        {
            WeaveType(baseDefinition);
        }

        if (IsEntity(type) && !IsHandWovenWithoutGetter(type))
        {
            WeaveEntity(type);
        }

        foreach (var property in type.Properties.Where(p => p.SetMethod != null && p.SetMethod.HasBody))
        {
            if (HasAttribute(property, "EditActionAttribute") || HasAttribute(property, "EditValueSameAsAboveAttribute"))
            {
                WeaveEditAction(property.SetMethod, ShortName(property.Name));
            }
        }

        foreach (var method in type.Methods.Where(m => m.HasBody && !m.IsConstructor && !m.IsGetter && !m.IsSetter).ToList())
        {
            if (HasAttribute(method, "EditActionAttribute"))
            {
                WeaveEditAction(method, method.Name);
            }
            if (HasAttribute(method, "InvokeRequiredAttribute"))
            {
                WeaveInvokeRequired(method);
            }
        }
    }

    #region Entity

    private bool IsEntity(TypeDefinition type)
    {
        for (var t = type; t != null; t = t.BaseType == null ? null : t.BaseType.Resolve())
        {
            if (HasAttribute(t, "EntityAttribute"))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsHandWovenWithoutGetter(TypeDefinition type)
    {
        return type.Fields.Any(f => f.Name == "__aspect") && !type.Methods.Any(m => m.Name == "__GetAspect");
    }

    private void WeaveEntity(TypeDefinition type)
    {
        var properties = type.Properties.ToList();
        var source = FindAspectSource(type);
        if (source == null)
        {
            AddAspectToRoot(type);
            source = FindAspectSource(type);
        }

        foreach (var property in properties)
        {
            var setter = property.SetMethod;
            if (setter == null || !setter.HasBody || setter.IsStatic || setter.Parameters.Count != 1 ||
                IsNoNotify(property) || CallsBaseSetter(setter) || HasAttribute(setter, "ExcludeAspectsAttribute"))
            {
                continue;
            }
            WeaveSetter(setter, ShortName(property.Name), source);
        }
    }

    /// <summary>
    /// How a class reaches the IFirePropertyChange of its object: through __GetAspect of itself or
    /// a base class, or through IProtectedInterface of a hand-woven base; null when no class of
    /// the chain holds an aspect.
    /// </summary>
    private AspectSource FindAspectSource(TypeDefinition type)
    {
        var current = SelfReference(type);
        while (current != null)
        {
            var definition = current.Resolve();
            if (definition == null)
            {
                return null;
            }

            var getter = definition.Methods.FirstOrDefault(m => m.Name == "__GetAspect" && !m.HasParameters);
            if (getter != null && (definition == type || !getter.IsPrivate))
            {
                return new AspectSource { Getter = MakeReference(getter, current) };
            }

            var credentials = definition.Methods.FirstOrDefault(m => m.Name == "GetInstanceCredentials" && !m.HasParameters);
            if (credentials != null && definition.Interfaces.Any(i => IsProtectedFireInterface(i.InterfaceType)))
            {
                return new AspectSource { Credentials = MakeReference(credentials, current) };
            }

            current = definition.BaseType == null ? null : Substitute(definition.BaseType, current as GenericInstanceType);
        }
        return null;
    }

    private bool IsProtectedFireInterface(TypeReference interfaceType)
    {
        var generic = interfaceType as GenericInstanceType;
        return generic != null && generic.ElementType.FullName == protectedInterface.FullName &&
               generic.GenericArguments[0].FullName == fireInterface.FullName;
    }

    private void AddAspectToRoot(TypeDefinition type)
    {
        var self = SelfReference(type);
        var aspectType = ModuleDefinition.ImportReference(entityAttribute);

        var field = new FieldDefinition("__aspect", FieldAttributes.Private | FieldAttributes.NotSerialized, aspectType);
        type.Fields.Add(field);
        var fieldReference = new FieldReference(field.Name, aspectType, self);

        var getter = new MethodDefinition("__GetAspect", MethodAttributes.Family | MethodAttributes.HideBySig, aspectType);
        type.Methods.Add(getter);
        var getterReference = MakeReference(getter, self);

        var il = getter.Body.GetILProcessor();
        var create = il.Create(OpCodes.Ldarg_0);
        var done = il.Create(OpCodes.Ldarg_0);
        il.Append(il.Create(OpCodes.Ldarg_0));
        il.Append(il.Create(OpCodes.Ldfld, fieldReference));
        il.Append(il.Create(OpCodes.Brfalse, create));
        il.Append(il.Create(OpCodes.Ldarg_0));
        il.Append(il.Create(OpCodes.Ldfld, fieldReference));
        il.Append(il.Create(OpCodes.Callvirt, Import(instanceLevelAspect, "get_Instance")));
        il.Append(il.Create(OpCodes.Ldarg_0));
        il.Append(il.Create(OpCodes.Beq, done));
        il.Append(create);
        il.Append(il.Create(OpCodes.Ldarg_0));
        il.Append(il.Create(OpCodes.Call, Import(entityAttribute, "CreateAspect")));
        il.Append(il.Create(OpCodes.Stfld, fieldReference));

        var implementsPropertyChange = Implements(type, notifyPropertyChange.FullName);
        var implementsCollectionChange = Implements(type, notifyCollectionChange.FullName);

        foreach (var eventName in EventNames)
        {
            var aspectEvent = entityAttribute.Events.First(e => e.Name == eventName);
            var existing = FindEvent(type, eventName);
            if (existing == null)
            {
                AddForwardingEvent(type, aspectEvent, getterReference);
                continue;
            }

            var backingField = existing.DeclaringType == type ? type.Fields.FirstOrDefault(f => f.Name == eventName) : null;
            if (backingField == null)
            {
                WriteWarning(type.FullName + "." + eventName + " is not a field-like event of the class: the entity's " + eventName + " is not raised through it.");
                continue;
            }
            // keep the class's own event, raised from the aspect's
            var raise = AddRaiseMethod(type, eventName, backingField, aspectEvent.EventType);
            il.Append(il.Create(OpCodes.Ldarg_0));
            il.Append(il.Create(OpCodes.Ldfld, fieldReference));
            il.Append(il.Create(OpCodes.Ldarg_0));
            il.Append(il.Create(OpCodes.Ldftn, MakeReference(raise, self)));
            il.Append(il.Create(OpCodes.Newobj, ModuleDefinition.ImportReference(aspectEvent.EventType.Resolve().Methods.First(m => m.IsConstructor))));
            il.Append(il.Create(OpCodes.Callvirt, ModuleDefinition.ImportReference(aspectEvent.AddMethod)));
        }

        il.Append(done);
        il.Append(il.Create(OpCodes.Ldfld, fieldReference));
        il.Append(il.Create(OpCodes.Ret));

        if (!implementsPropertyChange)
        {
            AddForwardingFlag(type, notifyPropertyChange, "HasParent", getterReference);
            AddInterface(type, notifyPropertyChange);
        }
        if (!implementsCollectionChange)
        {
            AddForwardingFlag(type, notifyCollectionChange, "SkipChildItemEventBubbling", getterReference);
            AddInterface(type, notifyCollectionChange);
        }
    }

    private void AddForwardingEvent(TypeDefinition type, EventDefinition aspectEvent, MethodReference getter)
    {
        var handlerType = ModuleDefinition.ImportReference(aspectEvent.EventType);
        var definition = new EventDefinition(aspectEvent.Name, EventAttributes.None, handlerType);
        foreach (var aspectAccessor in new[] { aspectEvent.AddMethod, aspectEvent.RemoveMethod })
        {
            var accessor = new MethodDefinition(aspectAccessor.Name,
                                                MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.NewSlot |
                                                MethodAttributes.HideBySig | MethodAttributes.SpecialName,
                                                ModuleDefinition.TypeSystem.Void);
            accessor.Parameters.Add(new ParameterDefinition("value", ParameterAttributes.None, handlerType));
            var il = accessor.Body.GetILProcessor();
            il.Append(il.Create(OpCodes.Ldarg_0));
            il.Append(il.Create(OpCodes.Call, getter));
            il.Append(il.Create(OpCodes.Ldarg_1));
            il.Append(il.Create(OpCodes.Callvirt, ModuleDefinition.ImportReference(aspectAccessor)));
            il.Append(il.Create(OpCodes.Ret));
            type.Methods.Add(accessor);
            if (aspectAccessor == aspectEvent.AddMethod)
            {
                definition.AddMethod = accessor;
            }
            else
            {
                definition.RemoveMethod = accessor;
            }
        }
        type.Events.Add(definition);
    }

    /// <summary>
    /// Explicit implementation of a bool flag of an interface (HasParent,
    /// SkipChildItemEventBubbling), forwarded to the aspect's.
    /// </summary>
    private void AddForwardingFlag(TypeDefinition type, TypeDefinition interfaceType, string name, MethodReference getter)
    {
        var interfaceProperty = interfaceType.Properties.First(p => p.Name == name);
        var property = new PropertyDefinition(interfaceType.FullName + "." + name, PropertyAttributes.None, ModuleDefinition.TypeSystem.Boolean);
        foreach (var interfaceAccessor in new[] { interfaceProperty.GetMethod, interfaceProperty.SetMethod })
        {
            var accessor = new MethodDefinition(interfaceType.FullName + "." + interfaceAccessor.Name,
                                                MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final |
                                                MethodAttributes.NewSlot | MethodAttributes.HideBySig | MethodAttributes.SpecialName,
                                                interfaceAccessor == interfaceProperty.GetMethod ? ModuleDefinition.TypeSystem.Boolean : ModuleDefinition.TypeSystem.Void);
            var interfaceMethod = ModuleDefinition.ImportReference(interfaceAccessor);
            accessor.Overrides.Add(interfaceMethod);
            var il = accessor.Body.GetILProcessor();
            il.Append(il.Create(OpCodes.Ldarg_0));
            il.Append(il.Create(OpCodes.Call, getter));
            if (interfaceAccessor == interfaceProperty.SetMethod)
            {
                accessor.Parameters.Add(new ParameterDefinition("value", ParameterAttributes.None, ModuleDefinition.TypeSystem.Boolean));
                il.Append(il.Create(OpCodes.Ldarg_1));
                property.SetMethod = accessor;
            }
            else
            {
                property.GetMethod = accessor;
            }
            il.Append(il.Create(OpCodes.Callvirt, interfaceMethod));
            il.Append(il.Create(OpCodes.Ret));
            type.Methods.Add(accessor);
        }
        type.Properties.Add(property);
    }

    private MethodDefinition AddRaiseMethod(TypeDefinition type, string eventName, FieldDefinition backingField, TypeReference handlerType)
    {
        var invoke = ModuleDefinition.ImportReference(handlerType.Resolve().Methods.First(m => m.Name == "Invoke"));
        var raise = new MethodDefinition("__Raise" + eventName, MethodAttributes.Private | MethodAttributes.HideBySig, ModuleDefinition.TypeSystem.Void);
        raise.Parameters.Add(new ParameterDefinition("sender", ParameterAttributes.None, ModuleDefinition.TypeSystem.Object));
        raise.Parameters.Add(new ParameterDefinition("e", ParameterAttributes.None, ModuleDefinition.ImportReference(invoke.Parameters[1].ParameterType)));
        var field = new FieldReference(backingField.Name, backingField.FieldType, SelfReference(type));
        var il = raise.Body.GetILProcessor();
        var end = il.Create(OpCodes.Ret);
        il.Append(il.Create(OpCodes.Ldarg_0));
        il.Append(il.Create(OpCodes.Ldfld, field));
        il.Append(il.Create(OpCodes.Brfalse, end));
        il.Append(il.Create(OpCodes.Ldarg_0));
        il.Append(il.Create(OpCodes.Ldfld, field));
        il.Append(il.Create(OpCodes.Ldarg_1));
        il.Append(il.Create(OpCodes.Ldarg_2));
        il.Append(il.Create(OpCodes.Callvirt, ModuleDefinition.ImportReference(backingField.FieldType.Resolve().Methods.First(m => m.Name == "Invoke"))));
        il.Append(end);
        type.Methods.Add(raise);
        return raise;
    }

    private void AddInterface(TypeDefinition type, TypeDefinition interfaceType)
    {
        foreach (var inherited in interfaceType.Interfaces.Select(i => i.InterfaceType.Resolve()))
        {
            if (!Implements(type, inherited.FullName))
            {
                type.Interfaces.Add(new InterfaceImplementation(ModuleDefinition.ImportReference(inherited)));
            }
        }
        type.Interfaces.Add(new InterfaceImplementation(ModuleDefinition.ImportReference(interfaceType)));
    }

    /// <summary>
    /// FirePropertyChanging(name) before the setter's body, FirePropertyChanged(name, value)
    /// after it.
    /// </summary>
    private void WeaveSetter(MethodDefinition setter, string propertyName, AspectSource source)
    {
        var body = setter.Body;
        body.SimplifyMacros();
        var il = body.GetILProcessor();
        var changing = ModuleDefinition.ImportReference(fireInterface.Methods.First(m => m.Name == "FirePropertyChanging"));
        var changed = ModuleDefinition.ImportReference(fireInterface.Methods.First(m => m.Name == "FirePropertyChanged"));

        var epilogue = new List<Instruction>();
        epilogue.AddRange(LoadFire(il, source));
        epilogue.Add(il.Create(OpCodes.Ldstr, propertyName));
        epilogue.Add(il.Create(OpCodes.Ldarg_1));
        var valueType = setter.Parameters[0].ParameterType;
        if (valueType.IsValueType || valueType.IsGenericParameter)
        {
            epilogue.Add(il.Create(OpCodes.Box, valueType));
        }
        epilogue.Add(il.Create(OpCodes.Callvirt, changed));
        epilogue.Add(il.Create(OpCodes.Ret));

        RedirectReturns(body, epilogue[0], false, null);
        foreach (var instruction in epilogue)
        {
            il.Append(instruction);
        }

        var first = body.Instructions[0];
        var prologue = LoadFire(il, source).ToList();
        prologue.Add(il.Create(OpCodes.Ldstr, propertyName));
        prologue.Add(il.Create(OpCodes.Callvirt, changing));
        foreach (var instruction in prologue)
        {
            il.InsertBefore(first, instruction);
        }
        body.OptimizeMacros();
    }

    private IEnumerable<Instruction> LoadFire(ILProcessor il, AspectSource source)
    {
        if (source.Getter != null)
        {
            yield return il.Create(OpCodes.Ldarg_0);
            yield return il.Create(OpCodes.Call, source.Getter);
            yield break;
        }

        var protectedElement = ModuleDefinition.ImportReference(protectedInterface);
        var protectedFire = new GenericInstanceType(protectedElement);
        protectedFire.GenericArguments.Add(ModuleDefinition.ImportReference(fireInterface));
        var getInterface = new MethodReference("GetInterface", protectedElement.GenericParameters[0], protectedFire) { HasThis = true };
        getInterface.Parameters.Add(new ParameterDefinition(source.Credentials.ReturnType));
        yield return il.Create(OpCodes.Ldarg_0);
        yield return il.Create(OpCodes.Castclass, protectedFire);
        yield return il.Create(OpCodes.Ldarg_0);
        yield return il.Create(OpCodes.Call, source.Credentials);
        yield return il.Create(OpCodes.Callvirt, getInterface);
    }

    private bool IsNoNotify(PropertyDefinition property)
    {
        for (var p = property; p != null; p = BaseProperty(p))
        {
            if (HasAttribute(p, "NoNotifyPropertyChangeAttribute"))
            {
                return true;
            }
        }
        return false;
    }

    private static PropertyDefinition BaseProperty(PropertyDefinition property)
    {
        var accessor = property.GetMethod ?? property.SetMethod;
        if (accessor == null || !accessor.IsVirtual || accessor.IsNewSlot)
        {
            return null;
        }
        for (var type = property.DeclaringType.BaseType == null ? null : property.DeclaringType.BaseType.Resolve();
             type != null;
             type = type.BaseType == null ? null : type.BaseType.Resolve())
        {
            var baseProperty = type.Properties.FirstOrDefault(p => p.Name == property.Name);
            if (baseProperty != null)
            {
                return baseProperty;
            }
        }
        return null;
    }

    private static bool CallsBaseSetter(MethodDefinition setter)
    {
        return setter.Body.Instructions.Any(i => i.OpCode == OpCodes.Call && i.Operand is MethodReference &&
                                                 ((MethodReference) i.Operand).Name == setter.Name &&
                                                 ((MethodReference) i.Operand).DeclaringType.FullName != setter.DeclaringType.FullName);
    }

    private static EventDefinition FindEvent(TypeDefinition type, string name)
    {
        for (var t = type; t != null; t = t.BaseType == null ? null : t.BaseType.Resolve())
        {
            var found = t.Events.FirstOrDefault(e => e.Name == name || e.Name.EndsWith("." + name));
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private static bool Implements(TypeDefinition type, string interfaceFullName)
    {
        for (var t = type; t != null; t = t.BaseType == null ? null : t.BaseType.Resolve())
        {
            if (t.Interfaces.Any(i => i.InterfaceType.FullName == interfaceFullName ||
                                      (i.InterfaceType.Resolve() != null && Implements(i.InterfaceType.Resolve(), interfaceFullName))))
            {
                return true;
            }
        }
        return false;
    }

    private class AspectSource
    {
        public MethodReference Getter;
        public MethodReference Credentials;
    }

    #endregion

    #region Edit actions and thread of the control

    private void WeaveEditAction(MethodDefinition method, string memberName)
    {
        var body = method.Body;
        body.SimplifyMacros();
        var il = body.GetILProcessor();
        var isVoid = method.ReturnType.FullName == "System.Void";

        var begun = new VariableDefinition(ModuleDefinition.TypeSystem.Boolean);
        body.Variables.Add(begun);
        VariableDefinition result = null;
        if (!isVoid)
        {
            result = new VariableDefinition(method.ReturnType);
            body.Variables.Add(result);
        }

        var finallyStart = LoadThis(il, method);
        var after = isVoid ? il.Create(OpCodes.Ret) : il.Create(OpCodes.Ldloc, result);
        foreach (var handler in body.ExceptionHandlers.Where(h => h.HandlerEnd == null))
        {
            handler.HandlerEnd = finallyStart;
        }
        RedirectReturns(body, after, true, result);

        var tryStart = body.Instructions[0];
        var prologue = new[]
                           {
                               LoadThis(il, method),
                               il.Create(OpCodes.Ldstr, memberName),
                               il.Create(OpCodes.Call, Import(editActionAttribute, "BeginEditAction")),
                               il.Create(OpCodes.Stloc, begun)
                           };
        foreach (var instruction in prologue)
        {
            il.InsertBefore(tryStart, instruction);
        }

        il.Append(finallyStart);
        il.Append(il.Create(OpCodes.Ldloc, begun));
        il.Append(il.Create(OpCodes.Call, Import(editActionAttribute, "EndEditAction")));
        il.Append(il.Create(OpCodes.Endfinally));
        il.Append(after);
        if (!isVoid)
        {
            il.Append(il.Create(OpCodes.Ret));
        }

        body.ExceptionHandlers.Add(new ExceptionHandler(ExceptionHandlerType.Finally)
                                       {
                                           TryStart = tryStart,
                                           TryEnd = finallyStart,
                                           HandlerStart = finallyStart,
                                           HandlerEnd = after
                                       });
        body.InitLocals = true;
        body.OptimizeMacros();
    }

    private void WeaveInvokeRequired(MethodDefinition method)
    {
        if (method.ReturnType.FullName != "System.Void" || method.Parameters.Any(p => p.ParameterType.IsByReference) || method.HasGenericParameters)
        {
            WriteWarning(method.FullName + ": [InvokeRequired] is woven into void methods without ref/out parameters only.");
            return;
        }

        var body = method.Body;
        body.SimplifyMacros();
        var il = body.GetILProcessor();
        var invoke = invokeRequiredAttribute.Methods.First(m => m.Name == "InvokeOnControlThread");
        var methodBase = invoke.Parameters[1].ParameterType.Resolve();
        var getMethodFromHandle = methodBase.Methods.First(m => m.Name == "GetMethodFromHandle" && m.Parameters.Count == 2);

        var self = SelfReference(method.DeclaringType);
        var instructions = new List<Instruction>
                               {
                                   LoadThis(il, method),
                                   il.Create(OpCodes.Ldtoken, MakeReference(method, self)),
                                   il.Create(OpCodes.Ldtoken, self),
                                   il.Create(OpCodes.Call, ModuleDefinition.ImportReference(getMethodFromHandle)),
                                   il.Create(OpCodes.Ldc_I4, method.Parameters.Count),
                                   il.Create(OpCodes.Newarr, ModuleDefinition.TypeSystem.Object)
                               };
        foreach (var parameter in method.Parameters)
        {
            instructions.Add(il.Create(OpCodes.Dup));
            instructions.Add(il.Create(OpCodes.Ldc_I4, parameter.Index));
            instructions.Add(il.Create(OpCodes.Ldarg, parameter));
            if (parameter.ParameterType.IsValueType || parameter.ParameterType.IsGenericParameter)
            {
                instructions.Add(il.Create(OpCodes.Box, parameter.ParameterType));
            }
            instructions.Add(il.Create(OpCodes.Stelem_Ref));
        }
        var start = body.Instructions[0];
        instructions.Add(il.Create(OpCodes.Call, ModuleDefinition.ImportReference(invoke)));
        instructions.Add(il.Create(OpCodes.Brfalse, start));
        instructions.Add(il.Create(OpCodes.Ret));
        foreach (var instruction in instructions)
        {
            il.InsertBefore(start, instruction);
        }
        body.OptimizeMacros();
    }

    private static Instruction LoadThis(ILProcessor il, MethodDefinition method)
    {
        return method.IsStatic ? il.Create(OpCodes.Ldnull) : il.Create(OpCodes.Ldarg_0);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Turns every ret of the body into a jump to target (leave when inside a try block or when
    /// the whole body is about to be wrapped in one), storing the return value first.
    /// </summary>
    private static void RedirectReturns(MethodBody body, Instruction target, bool wrapped, VariableDefinition result)
    {
        foreach (var ret in body.Instructions.Where(i => i.OpCode == OpCodes.Ret).ToList())
        {
            var inTry = wrapped || body.ExceptionHandlers.Any(h => Covers(body, h, ret));
            if (result != null)
            {
                ret.OpCode = OpCodes.Stloc;
                ret.Operand = result;
                body.GetILProcessor().InsertAfter(ret, Instruction.Create(inTry ? OpCodes.Leave : OpCodes.Br, target));
            }
            else
            {
                ret.OpCode = inTry ? OpCodes.Leave : OpCodes.Br;
                ret.Operand = target;
            }
        }
        foreach (var handler in body.ExceptionHandlers.Where(h => h.HandlerEnd == null))
        {
            handler.HandlerEnd = target;
        }
    }

    private static bool Covers(MethodBody body, ExceptionHandler handler, Instruction instruction)
    {
        var index = body.Instructions.IndexOf(instruction);
        var start = body.Instructions.IndexOf(handler.TryStart);
        var end = handler.HandlerEnd == null ? body.Instructions.Count : body.Instructions.IndexOf(handler.HandlerEnd);
        return index >= start && index < end;
    }

    private static bool HasAttribute(ICustomAttributeProvider provider, string name)
    {
        return provider.CustomAttributes.Any(a => a.AttributeType.Name == name &&
                                                  (a.AttributeType.Namespace == AopNamespace || a.AttributeType.Namespace == "PostSharp.Laos"));
    }

    private static string ShortName(string name)
    {
        var dot = name.LastIndexOf('.');
        return dot < 0 ? name : name.Substring(dot + 1);
    }

    private MethodReference Import(TypeDefinition type, string methodName)
    {
        return ModuleDefinition.ImportReference(type.Methods.First(m => m.Name == methodName));
    }

    private TypeReference SelfReference(TypeDefinition type)
    {
        if (!type.HasGenericParameters)
        {
            return type;
        }
        var instance = new GenericInstanceType(type);
        foreach (var parameter in type.GenericParameters)
        {
            instance.GenericArguments.Add(parameter);
        }
        return instance;
    }

    /// <summary>
    /// A reference to the method as a member of declaringType (an instantiated generic base
    /// class as seen from the derived class).
    /// </summary>
    private MethodReference MakeReference(MethodDefinition method, TypeReference declaringType)
    {
        var reference = new MethodReference(method.Name, ImportType(method.ReturnType), ImportType(declaringType))
                            {
                                HasThis = method.HasThis,
                                ExplicitThis = method.ExplicitThis,
                                CallingConvention = method.CallingConvention
                            };
        foreach (var parameter in method.Parameters)
        {
            reference.Parameters.Add(new ParameterDefinition(ImportType(parameter.ParameterType)));
        }
        return reference;
    }

    /// <summary>
    /// Imports a type into the module; generic parameters stay as they are.
    /// </summary>
    private TypeReference ImportType(TypeReference type)
    {
        if (type is GenericParameter)
        {
            return type;
        }
        var generic = type as GenericInstanceType;
        if (generic != null)
        {
            var imported = new GenericInstanceType(ImportType(generic.ElementType));
            foreach (var argument in generic.GenericArguments)
            {
                imported.GenericArguments.Add(ImportType(argument));
            }
            return imported;
        }
        return type.Module == ModuleDefinition ? type : ModuleDefinition.ImportReference(type);
    }

    /// <summary>
    /// The base type reference of a class, with the generic parameters of the class replaced by
    /// the arguments it was instantiated with.
    /// </summary>
    private static TypeReference Substitute(TypeReference type, GenericInstanceType context)
    {
        if (context == null)
        {
            return type;
        }
        var parameter = type as GenericParameter;
        if (parameter != null)
        {
            return parameter.Owner is TypeReference ? context.GenericArguments[parameter.Position] : parameter;
        }
        var generic = type as GenericInstanceType;
        if (generic == null)
        {
            return type;
        }
        var substituted = new GenericInstanceType(generic.ElementType);
        foreach (var argument in generic.GenericArguments)
        {
            substituted.GenericArguments.Add(Substitute(argument, context));
        }
        return substituted;
    }

    #endregion
}
