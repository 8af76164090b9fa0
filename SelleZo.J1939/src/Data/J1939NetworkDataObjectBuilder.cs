using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SelleZo.J1939.Data
{
    /// <summary>
    /// A J1939 network data object class provider that uses reflection emit
    /// to create a J1939 network data object based on the elements from the 
    /// provided J1939 ParmeterDB.
    /// </summary>
    public class J1939NetworkDataObjectBuilder : IJ1939NetworkDataObjectProvider, 
                                                 IJ1939NetworkDataObjectBuilder
    {
        /// <summary>
        /// Initializes a new instance of the J1939NetworrkDataObjectBuilder class.
        /// </summary>
        /// 
        /// <param name="modules">
        /// The J1939 parameter database to use to build the object with.
        /// </param>
        /// 
        /// <remarks>
        /// The module name and type name default to "J1939ModuleData".
        /// </remarks>
        public J1939NetworkDataObjectBuilder(ParameterDB modules) : this("J1939ModuleData", "J1939ModuleData", modules)
        {
        }

        /// <summary>
        /// Initializes a new instance of the J1939NetworkDataObjectBuilder class.
        /// </summary>
        /// 
        /// <param name="typeName">
        /// The name to use for the module type.
        /// </param>
        /// 
        /// <param name="modules">
        /// The J1939 parameter database to use to build the object with.
        /// </param>
        /// 
        /// <remarks>
        /// The module name defaults to the type name.
        /// </remarks>
        public J1939NetworkDataObjectBuilder(string typeName, ParameterDB modules) : this(typeName, typeName, modules)
        {
        }

        /// <summary>
        /// Initializes a new instance of the J1939NetworkDataObjectBuilder class.
        /// </summary>
        /// 
        /// <param name="moduleName">
        /// The name to use for the dynamic assembly module.
        /// </param>
        /// 
        /// <param name="typeName">
        /// The name to use for the module type.
        /// </param>
        /// 
        /// <param name="modules">
        /// The J1939 parameter database to use to build the object with.
        /// </param>
        public J1939NetworkDataObjectBuilder(string moduleName, string typeName, ParameterDB modules)
        {
            AppDomain domain = AppDomain.CurrentDomain;
            AssemblyName name = new AssemblyName(moduleName);
            Int64 ticks = DateTime.Now.Ticks;
            // The build number is the tick count shifted right by 8 bits, and the revision is the
            // low bits. Each is masked to 31 bits so it can never be negative, because Version
            // throws on negative parts. Each construction therefore gets a time-derived version
            // rather than a fixed one.
            name.Version = new Version(0x1, 0x0, (int)((ticks >> 0x8) & 0x7FFFFFFF), 
                                                     (int)(ticks & 0x7FFFFFFF));

            // Every construction passes a fresh Guid and defines a new dynamic assembly, so two
            // builders never share emitted types.
            CreateDynamicObjectAssembly(moduleName, typeName, Guid.NewGuid(), modules, name, domain);
        }

        /// <summary>
        /// Initializes a new instance of the J1939NetworkDataObjectBuilder class.
        /// </summary>
        /// 
        /// <param name="moduleName">
        /// The name to use for the dynamic assembly module.
        /// </param>
        /// 
        /// <param name="typeName">
        /// The name to use for the module type.
        /// </param>
        /// 
        /// <param name="modules">
        /// The J1939 parameter database to use to build the object with.
        /// </param>
        /// 
        /// <param name="name">
        /// The name of the dynamic assembly.
        /// </param>
        public J1939NetworkDataObjectBuilder(string moduleName, string typeName, ParameterDB modules, AssemblyName name)
        {
            AppDomain domain = AppDomain.CurrentDomain;

            CreateDynamicObjectAssembly(moduleName, typeName, Guid.NewGuid(), modules, name, domain);
        }

        /// <summary>
        /// Initializes a new instance of the J1939NetworkDataObjectBuilder class.
        /// </summary>
        /// 
        /// <param name="moduleName">
        /// The name to use for the dynamic assembly module.
        /// </param>
        /// 
        /// <param name="typeName">
        /// The name to use for the module type.
        /// </param>
        /// 
        /// <param name="modules">
        /// The J1939 parameter database to use to build the object with.
        /// </param>
        /// 
        /// <param name="name">
        /// The name of the dynamic assembly.
        /// </param>
        /// 
        /// <param name="domain">
        /// The application domain for the assembly
        /// </param>
        public J1939NetworkDataObjectBuilder(string moduleName, string typeName, ParameterDB modules, AssemblyName name, AppDomain domain)
        {
            CreateDynamicObjectAssembly(moduleName, typeName, Guid.NewGuid(), modules, name, domain);
        }


        /// <summary>
        /// The steps must run in this order: group types, then module types, then the top-level
        /// type, then the activator. Each later step emits newobj calls to, or properties typed by,
        /// builders that the earlier step registered in the maps.
        /// </summary>
        protected void CreateDynamicObjectAssembly(string moduleName, string typeName, Guid guid, ParameterDB modules, AssemblyName name, AppDomain domain)
        {
            //We need to save the assembly to a file so the source
            //of any E\Vents is visible from VB6.  Since we might not have
            //permission to write to the library's or executable's directory
            //at least we get to write somewhere.
            _assemblyBuilder = domain.DefineDynamicAssembly(name, AssemblyBuilderAccess.RunAndSave);

            // The third argument turns on symbol info. The file name ties the module to the file
            // written when the assembly is saved.
            ModuleBuilder modBuilder = _assemblyBuilder.DefineDynamicModule(moduleName, moduleName + ".dll", true);

            //Classes don't reference or get referenced by other classes so to avoid
            //a first-come first-referenced problem we create all the types and ctors
            //first so they can be referenced then do property emit on each.

            Dictionary<String, TypeBuilder> mapGroupTypes = new Dictionary<string, TypeBuilder>();
            // These maps are keyed by group name, so two groups with the same name make
            // Dictionary.Add throw while the types are being built.
            Dictionary<String, ConstructorBuilder> mapGroupCtors = new Dictionary<string, ConstructorBuilder>();

            Dictionary<String, TypeBuilder> mapModuleTypes = new Dictionary<string, TypeBuilder>();
            // These maps are keyed by module name, so duplicate module names throw in the same
            // way.
            Dictionary<String, ConstructorBuilder> mapModuleCtors = new Dictionary<string, ConstructorBuilder>();

            // Groups must exist first, because module properties are typed by group interfaces and
            // module constructors call the group constructors.
            BuildGroupTypes(modules, modBuilder, mapGroupTypes, mapGroupCtors);
            // Modules must exist before BuildTypeFromParamDB, which reads mapModuleTypes and
            // mapModuleCtors for the top-level properties and constructor.
            BuildModuleTypes(modules, modBuilder, mapGroupTypes, mapGroupCtors, mapModuleTypes, mapModuleCtors);

            //Grab the completed type...
            TypeBuilder modDataObject = BuildTypeFromParamDB(modules, typeName, modBuilder, mapModuleTypes, mapModuleCtors, out _interface);


            // The top-level class must be created before the activator can emit a newobj against
            // its constructor.
            Type tr = modDataObject.CreateType();

            //Emit an activator for the type
            TypeBuilder tb = modBuilder.DefineType("_" + typeName + "Activator",
                TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.AutoClass
                | TypeAttributes.BeforeFieldInit);

            MethodBuilder mb = tb.DefineMethod("ActivateObject", MethodAttributes.Public
                                              | MethodAttributes.Static | MethodAttributes.Final | MethodAttributes.HideBySig,
                                              CallingConventions.Standard, _interface, Type.EmptyTypes);

            // The activator is hidden from COM so that only the data types appear to COM clients.
            tb.SetCustomAttribute(new CustomAttributeBuilder(typeof(ComVisibleAttribute).GetConstructor(new Type[] { typeof(Boolean) }), new Object[] { false }));

            //Emit the code that creates an instance of the data object
            ILGenerator il = mb.GetILGenerator();

            // This relies on the public parameterless constructor emitted by BuildCtor.
            // GetConstructor on the TypeBuilder is valid here because CreateType has already run.
            il.Emit(OpCodes.Newobj, modDataObject.GetConstructor(Type.EmptyTypes));
            // The cast makes the IL return value match the method's declared return type,
            // _interface.
            il.Emit(OpCodes.Castclass, _interface);
            il.Emit(OpCodes.Ret);

            Type at = tb.CreateType();
            // CreateDataObject invokes this static method through reflection.
            _activator = at.GetMethod("ActivateObject");
        }

        /// <summary>
        /// Creates a new data object of the type provided by the builder.
        /// </summary>
        /// 
        /// <returns>
        /// A new data object of the type provided by the builder. The type can be
        /// configured via the data object type using the GetDataObjectType method.
        /// The default type interface name is IJ1939ModuleData.
        /// </returns>
        public object CreateDataObject()
        {
            // This is set only at the end of CreateDynamicObjectAssembly, which every constructor
            // calls.
            Debug.Assert(_activator != null);
            //Activate the object and return it
            return _activator.Invoke(null, new object[0]);
        }

        /// <summary>
        /// Creates a new data object of the type provided by the builder and binds it
        /// to the specified data connection.
        /// </summary>
        /// 
        /// <param name="connection">
        /// Data connection to assign to the object.
        /// </param>
        /// 
        /// <returns>
        /// A new data object of the type provided by the builder. The type can be configured via
        /// the data object type using the GetDataObjectType method. The default type interface
        /// name is IJ1939ModuleData.
        /// </returns>
        public object CreateConnectedDataObject(IDataConnection connection)
        {
            object o = CreateDataObject();
            ConnectObject(connection, o);

            return o;
        }

        /// <summary>
        /// Connects the specified data object to the specified data connection.
        /// </summary>
        /// 
        /// <param name="connection">
        /// Data connection to assign to the object.
        /// </param>
        /// 
        /// <param name="dataObject">
        /// The data object to connect to the data connection.
        /// </param>
        public void ConnectObject(IDataConnection connection, object dataObject)
        {
            // An object that does not implement IJ1939NetworkDataObject fails here with an
            // InvalidCastException before any subscription happens.
            IJ1939NetworkDataObject module = (IJ1939NetworkDataObject)dataObject;
            // Each read of EventHandler builds a new delegate over the same instance and method.
            // Delegate equality compares target and method, so a later -= with a freshly read
            // value still matches this one.
            var handler = module.EventHandler;

            if (handler == null)
            {
                throw new Exception("Failed to get the object's EventHandler property.");
            }
            // The connection keeps a reference to the data object through the delegate for as long
            // as the subscription lasts.
            connection.ReceivedGroupData += handler;
        }

        /// <summary>
        /// Gets the type of the created data object. In the default implementation type is the
        /// IJ1939ModuleData interface type.
        /// </summary>
        /// 
        /// <returns>
        /// The type of the created data object.
        /// </returns>
        public Type GetDataObjectType()
        {
            Debug.Assert(_interface != null);
            return _interface;
        }

        /// <summary>
        /// Gets the dynamic assembly builder so its definition can be persisted to disk or used to
        /// create new data objects of the types provided by the builder.
        /// </summary>
        /// 
        /// <returns>Assembly builder object.</returns>
        /// 
        /// <remarks>
        /// Once the definition is saved to disk it can be bound to later using the .NET Assembly
        /// class while applications that link against the assembly can use the assembly builder
        /// to dynamically create more data objects using the CreateType method.
        /// </remarks>
        public AssemblyBuilder GetDataObjectAssembly()
        {
            Debug.Assert(_assemblyBuilder != null);
            return _assemblyBuilder;
        }

        /// <summary>
        /// This builds the top-level interface and class. It holds one read-only property per
        /// module, a constructor that creates every module object, a HandleValues dispatcher, and
        /// the EventHandler property.
        /// </summary>
        TypeBuilder BuildTypeFromParamDB(ParameterDB db, String name, ModuleBuilder modBuilder, Dictionary<String, TypeBuilder> mapModuleTypes, 
                                         Dictionary<string, ConstructorBuilder> mapModuleCtors, out Type typeItf)
        {
            ModuleBuilder moduleBuilder = modBuilder;

            ///Emit the IJ1939ModuleData interface in the assembly
            TypeBuilder typeBuilderItf = moduleBuilder.DefineType("I" + name,
                TypeAttributes.Public | TypeAttributes.ClassSemanticsMask | TypeAttributes.Abstract, null, new Type[] { typeof(IJ1939NetworkDataObject) });

            //Apply the InterfaceTypeAttribute attribute to the interface...
            ConstructorInfo interfaceTypeInfo = typeof(InterfaceTypeAttribute).GetConstructor(new Type[] { typeof(ComInterfaceType) });
            // A dual interface lets VB6 bind both early through the vtable and late through
            // IDispatch.
            CustomAttributeBuilder caBuilderItf = new CustomAttributeBuilder(interfaceTypeInfo, new object[] 
														{ ComInterfaceType.InterfaceIsDual} );


            ConstructorInfo comVisibleInfo = typeof(ComVisibleAttribute).GetConstructor(new Type[] { typeof(Boolean) });
            CustomAttributeBuilder caBuilderItf2 = new CustomAttributeBuilder(comVisibleInfo, new object[] { true });

            typeBuilderItf.SetCustomAttribute(caBuilderItf2);
            typeBuilderItf.SetCustomAttribute(caBuilderItf);

            //Apply the properties for the modules...
            BuildProperties(db, typeBuilderItf, mapModuleTypes, null, false);

            //Create the interface type for later use
            typeItf = typeBuilderItf.CreateType();

            //Create the module data type
            TypeBuilder typeBuilderObj = moduleBuilder.DefineType(name,
                TypeAttributes.AnsiClass| TypeAttributes.Class | TypeAttributes.Public, typeof(System.Object), new Type[] { typeItf });

            //Apply the ClassInterfaceAttribute attribute to the module data type...
            ConstructorInfo classInterfaceInfo = typeof(ClassInterfaceAttribute).GetConstructor(new Type[] { typeof(ClassInterfaceType) });
            // ClassInterfaceType.None keeps COM from generating a class interface, so clients see
            // only the explicit dual interface.
            CustomAttributeBuilder caBuilderObj = new CustomAttributeBuilder(classInterfaceInfo, new object[] 
														{ ClassInterfaceType.None} );
            typeBuilderObj.SetCustomAttribute(caBuilderObj);


            //Map each module name to the field backing its property
            Dictionary<String, FieldInfo> mapModuleFields = new Dictionary<string, FieldInfo>();

            // This second pass emits the bodies and backing fields. mapModuleFields is filled here
            // so BuildCtor can store into those fields.
            BuildProperties(db, typeBuilderObj, mapModuleTypes, mapModuleFields, true);

            BuildCtor(db, typeBuilderObj, mapModuleTypes, mapModuleFields, mapModuleCtors);

            // The top-level HandleValues must exist before the event handler, because the handler
            // emits a direct call to it.
            MethodInfo methodInfo = BuildHandleValuesMethod(typeBuilderObj);

            BuildReceiveEventHandlerMethod(typeBuilderObj, methodInfo);
            return typeBuilderObj;
        }

        /// <summary>
        /// For each group this emits a dual interface and an implementing class named
        /// "_&lt;group&gt;GroupType". Each has one property per pid and a HandleValues(PidValue[])
        /// method that copies values into the properties by position.
        /// </summary>
        void BuildGroupTypes(ParameterDB db, ModuleBuilder modBuilder, Dictionary<String, TypeBuilder> mapGroupTypes, Dictionary<string, ConstructorBuilder> mapGroupCtors)
        {
            ModuleBuilder moduleBuilder = modBuilder;

            foreach (var group in db.Groups)
            {
                //Emit the group interface in the assembly
                TypeBuilder typeBuilderGroupItf = moduleBuilder.DefineType("I" + group.Name,
                    TypeAttributes.Public | TypeAttributes.ClassSemanticsMask | TypeAttributes.Abstract);

                //Apply the InterfaceTypeAttribute attribute to the interface...
                ConstructorInfo interfaceTypeInfo = typeof(InterfaceTypeAttribute).GetConstructor(new Type[] { typeof(ComInterfaceType) });
                CustomAttributeBuilder caBuilderItf = new CustomAttributeBuilder(interfaceTypeInfo, new object[] 
														{ ComInterfaceType.InterfaceIsDual} );

                ConstructorInfo comVisibleInfo = typeof(ComVisibleAttribute).GetConstructor(new Type[] { typeof(Boolean) });
                CustomAttributeBuilder caBuilderItf2 = new CustomAttributeBuilder(comVisibleInfo, new object[] { true });

                typeBuilderGroupItf.SetCustomAttribute(caBuilderItf2);
                typeBuilderGroupItf.SetCustomAttribute(caBuilderItf);

                //Build properties for object
                BuildGroupPidProperties(group, typeBuilderGroupItf, null, false);

                //Create the interface type for later use
                Type typeTrick = typeBuilderGroupItf.CreateType();

                //Create the data type for the group
                TypeBuilder typeBuilderGroupObj = moduleBuilder.DefineType("_" + group.Name + "GroupType",
                    TypeAttributes.AnsiClass | TypeAttributes.Class | TypeAttributes.Public, typeof(System.Object), new Type[] { typeTrick });

                //Apply the ClassInterfaceAttribute attribute to the class type...
                ConstructorInfo classInterfaceInfo = typeof(ClassInterfaceAttribute).GetConstructor(new Type[] { typeof(ClassInterfaceType) });
                CustomAttributeBuilder caBuilderObj = new CustomAttributeBuilder(classInterfaceInfo, new object[] 
														{ ClassInterfaceType.None} );
                typeBuilderGroupObj.SetCustomAttribute(caBuilderObj);

                // For numeric pids this map holds the setter. For collection pids it holds the
                // getter, because collections have no setter and are refilled in place.
                Dictionary<String, MethodInfo> mapGroupSetFieldsGetProp = new Dictionary<string, MethodInfo>();

                //Build properties for object
                BuildGroupPidProperties(group, typeBuilderGroupObj, mapGroupSetFieldsGetProp, true);

                //Implement HandleValues...
                BuildGroupHandleValuesMethod(group, typeBuilderGroupObj, mapGroupSetFieldsGetProp);

                //Implement default constructor
                ConstructorBuilder ctorGroupObj = BuildGroupCtor(typeBuilderGroupObj);
                // Only the constructor and the interface builder are recorded. Later code refers
                // to a group through its interface type and creates it through this constructor.
                mapGroupCtors.Add(group.Name, ctorGroupObj);

                mapGroupTypes.Add(group.Name, typeBuilderGroupItf);

                //This creates the actual type now that it's defined...
                typeBuilderGroupObj.CreateType();
            }
            return;
        }

        /// <summary>
        /// For each module this emits a dual interface and a "_&lt;module&gt;ModuleType" class,
        /// with one property per referenced group. Every name in GroupRefs must already be in
        /// mapGroupTypes and mapGroupCtors, or the indexer throws KeyNotFoundException.
        /// </summary>
        void BuildModuleTypes(ParameterDB db, ModuleBuilder modBuilder, Dictionary<String, TypeBuilder> mapGroupTypes, Dictionary<string, ConstructorBuilder> mapGroupCtors, 
                              Dictionary<String, TypeBuilder> mapModuleTypes, Dictionary<string, ConstructorBuilder> mapModuleCtors)
        {
            ModuleBuilder moduleBuilder = modBuilder;

            foreach (var module in db.Modules)
            {
                //Map each Group Name to the type the property uses
                Dictionary<String, FieldInfo> mapGroupFields = new Dictionary<string, FieldInfo>();

                //Emit the module interface, class and constructor in the assembly
                TypeBuilder typeBuilderModItf = moduleBuilder.DefineType("I" + module.Name,
                    TypeAttributes.Public | TypeAttributes.ClassSemanticsMask | TypeAttributes.Abstract);

                //Apply the InterfaceTypeAttribute attribute to the interface...
                ConstructorInfo interfaceTypeInfo = typeof(InterfaceTypeAttribute).GetConstructor(new Type[] { typeof(ComInterfaceType) });
                CustomAttributeBuilder caBuilderItf = new CustomAttributeBuilder(interfaceTypeInfo, new object[] 
														{ ComInterfaceType.InterfaceIsDual} );

                ConstructorInfo comVisibleInfo = typeof(ComVisibleAttribute).GetConstructor(new Type[] { typeof(Boolean) });
                CustomAttributeBuilder caBuilderItf2 = new CustomAttributeBuilder(comVisibleInfo, new object[] { true });

                typeBuilderModItf.SetCustomAttribute(caBuilderItf2);
                typeBuilderModItf.SetCustomAttribute(caBuilderItf);

                //Define property for the groups in the module
                BuildModuleGroupProperties(module, typeBuilderModItf, mapGroupTypes, null, false);

                //Create the interface type for later use
                Type typeItfModule = typeBuilderModItf.CreateType();

                //Create the type for the module...
                TypeBuilder typeBuilderModObj = moduleBuilder.DefineType("_" + module.Name + "ModuleType",
                    TypeAttributes.AnsiClass | TypeAttributes.Class | TypeAttributes.Public, typeof(System.Object), new Type[] { typeItfModule });

                //Apply the ClassInterfaceAttribute attribute to the module class type...
                ConstructorInfo classInterfaceInfo = typeof(ClassInterfaceAttribute).GetConstructor(new Type[] { typeof(ClassInterfaceType) });
                CustomAttributeBuilder caBuilderObj = new CustomAttributeBuilder(classInterfaceInfo, new object[] 
														{ ClassInterfaceType.None} );
                typeBuilderModObj.SetCustomAttribute(caBuilderObj);

                BuildModuleGroupProperties(module, typeBuilderModObj, mapGroupTypes, mapGroupFields, true);

                BuildModuleHandleValuesMethod(typeBuilderModObj);

                // mapGroupFields is filled by the emitIL pass just above, so this call must come
                // after it.
                ConstructorBuilder ctorModObj = BuildModuleCtor(module, typeBuilderModObj, mapGroupFields, mapGroupCtors);

                mapModuleCtors.Add(module.Name, ctorModObj);
                // The interface builder is stored rather than the class, so top-level properties
                // and casts use the module's interface type.
                mapModuleTypes.Add(module.Name, typeBuilderModItf);

                //This creates the actual type now that it's defined...
                typeBuilderModObj.CreateType();
            }
        }

        /// <summary>
        /// Emits the top-level default constructor, which creates one object per module and stores
        /// it in that module's backing field.
        /// </summary>
        void BuildCtor(ParameterDB db, TypeBuilder typeBuilder, Dictionary<String, TypeBuilder> mapModuleTypes, Dictionary<String, FieldInfo> mapModuleFields, 
                       Dictionary<String, ConstructorBuilder> mapModuleCtors)
        {
            //Define a default ctor...
            ConstructorBuilder ctorBuilder = typeBuilder.DefineConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
                                                                           CallingConventions.Standard, Type.EmptyTypes);

            //Methods are magical so we have to get the IL generator...
            ILGenerator il = ctorBuilder.GetILGenerator();

            ///Push ourselves onto the stack so we can assign to our field...
            il.Emit(OpCodes.Ldarg_0);

            /// Call the default obj ctor.
            il.Emit(OpCodes.Call, typeof(System.Object).GetConstructor(Type.EmptyTypes));

            // This loop follows the same db.Modules order as BuildProperties, but it looks each
            // name up in the maps, so the order itself does not matter.
            foreach (var module in db.Modules)
            {
                ///Push ourselves onto the stack so we can update our map of named type fields
                il.Emit(OpCodes.Ldarg_0);

                /// Call our module ctor emitted earlier and assign it to our member field for this module.
                il.Emit(OpCodes.Newobj, mapModuleCtors[module.Name]);
                ///We have to cast the result to our interface type
                il.Emit(OpCodes.Castclass, mapModuleTypes[module.Name]);
                // The stack holds this and then the cast module object, which is the order Stfld
                // expects.
                il.Emit(OpCodes.Stfld, mapModuleFields[module.Name]);
            }

            il.Emit(OpCodes.Ret);
        }


        /// <summary>
        /// This is called twice, once for the interface (emitIL false, getters abstract, no fields)
        /// and once for the class (emitIL true, with backing fields and getter bodies).
        /// </summary>
        void BuildProperties(ParameterDB db, TypeBuilder typeBuilder, Dictionary<string, TypeBuilder> mapModuleTypes,
                             Dictionary<String, FieldInfo> mapModuleFields, bool emitIL)
        {
            MethodAttributes getPropMethodAttributes =
                    MethodAttributes.Public | MethodAttributes.Virtual
                    | MethodAttributes.HideBySig | MethodAttributes.SpecialName;

            if (emitIL == false)
            {
                // Interface methods must be abstract and virtual, with no body.
                getPropMethodAttributes |= MethodAttributes.Abstract;
            }

            //For each module, emit a property accessor and, when emitting IL, the field
            //that backs the property so our property accessor can find it.
            foreach (var module in db.Modules)
            {
                //Emit module property
                PropertyBuilder propModule = typeBuilder.DefineProperty(module.Name, PropertyAttributes.None,
                                                                             mapModuleTypes[module.Name], Type.EmptyTypes);


                //Emit module property get method
                var getMethod = typeBuilder.DefineMethod("get_" + module.Name, getPropMethodAttributes,
                                                                   mapModuleTypes[module.Name], Type.EmptyTypes);

                propModule.SetGetMethod(getMethod);

                if (emitIL == true)
                {
                    //Emit a hidden field to back the property field...
                    FieldBuilder fieldBuilder = typeBuilder.DefineField("m_" + module.Name, mapModuleTypes[module.Name], FieldAttributes.Private);

                    ILGenerator il = getMethod.GetILGenerator();

                    //Push ourselves onto the stack so we can return our property - our pseudo property field
                    il.Emit(OpCodes.Ldarg_0);

                    //Emit field access to push this onto the stack
                    il.Emit(OpCodes.Ldfld, fieldBuilder);
                    il.Emit(OpCodes.Ret);

                    // The map is filled only in the emitIL pass, and only when the caller passes
                    // one.
                    if (mapModuleFields != null) mapModuleFields.Add(module.Name, fieldBuilder);
                }
            }
        }

        /// <summary>
        /// The group objects are created eagerly here, so a module's group properties are never
        /// null after construction.
        /// </summary>
        ConstructorBuilder BuildModuleCtor(Module m, TypeBuilder modType, Dictionary<String, FieldInfo> mapGroupFields, Dictionary<String, ConstructorBuilder> mapGroupCtors)
        {
            //Define a default ctor...
            ConstructorBuilder ctorBuilder = modType.DefineConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
                                                                       CallingConventions.Standard, Type.EmptyTypes);

            //Methods are magical so we have to get the IL generator...
            ILGenerator il = ctorBuilder.GetILGenerator();

            ///Push ourselves onto the stack so we can assign to our field...
            il.Emit(OpCodes.Ldarg_0);

            /// Call the default object ctor.
            il.Emit(OpCodes.Call, typeof(System.Object).GetConstructor(Type.EmptyTypes));

            // Every referenced group needs a field in mapGroupFields, which the emitIL pass of
            // BuildModuleGroupProperties provides.
            foreach (var group in m.GroupRefs)
            {
                ///Push ourselves onto the stack so we can update our map of named type fields
                il.Emit(OpCodes.Ldarg_0);

                /// Call our group ctor emitted earlier and assign it to our member field for this group.
                il.Emit(OpCodes.Newobj, mapGroupCtors[group.Name]);

                // No cast is needed because the field is typed as the group interface that the
                // group class implements.
                il.Emit(OpCodes.Stfld, mapGroupFields[group.Name]);
            }

            il.Emit(OpCodes.Ret);

            return ctorBuilder;
        }

        /// <summary>
        /// This follows the same two-pass pattern as BuildProperties, one property per referenced
        /// group.
        /// </summary>
        void BuildModuleGroupProperties(Module m, TypeBuilder modType, Dictionary<String, TypeBuilder> mapGroupTypes, Dictionary<String, FieldInfo> mapGroupFields, bool emitIL)
        {
            MethodAttributes getPropMethodAttributes =
                    MethodAttributes.Public | MethodAttributes.Virtual
                    | MethodAttributes.HideBySig | MethodAttributes.SpecialName;

            if (emitIL == false)
            {
                getPropMethodAttributes |= MethodAttributes.Abstract;
            }

            //For each group emit a property accessor and a GET method to read the 
            //pseudo property field.
            foreach (var group in m.GroupRefs)
            {
                // This is the group's interface builder, never its class, so properties and fields
                // are typed by the COM-visible interface.
                TypeBuilder groupType = mapGroupTypes[group.Name];

                //Emit group property
                var propGroup = modType.DefineProperty(group.Name, PropertyAttributes.None, groupType, Type.EmptyTypes);

                //Emit module group property get method
                var getMethod = modType.DefineMethod("get_" + group.Name, getPropMethodAttributes, groupType, Type.EmptyTypes);

                propGroup.SetGetMethod(getMethod);

                if (emitIL == true)
                {
                    //Emit a hidden field to back the property field...
                    FieldBuilder fieldBuilder = modType.DefineField("m_" + group.Name, groupType, FieldAttributes.Private);

                    ILGenerator il = getMethod.GetILGenerator();

                    //Push ourselves onto the stack so we can return our property - our pseudo property field
                    il.Emit(OpCodes.Ldarg_0);

                    //Emit field access to push this onto the stack
                    il.Emit(OpCodes.Ldfld, fieldBuilder);
                    il.Emit(OpCodes.Ret);

                    if (mapGroupFields != null) mapGroupFields.Add(group.Name, fieldBuilder);
                }
            }
        }



        /// <summary>
        /// The constructor only calls Object's constructor. Numeric fields start at zero and
        /// collection fields start null until their getter first runs.
        /// </summary>
        ConstructorBuilder BuildGroupCtor(TypeBuilder groupType)
        {
            // emit a constructor
            ConstructorBuilder ctorBuilder = groupType.DefineConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
                                                                         CallingConventions.Standard,
                                                                         Type.EmptyTypes);

            ILGenerator il = ctorBuilder.GetILGenerator();
            // call the object constructor
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(System.Object).GetConstructor(Type.EmptyTypes));
            il.Emit(OpCodes.Ret);

            return ctorBuilder;
        }

        /// <summary>
        /// This emits one property per pid. Numeric and other scalar pids get a field-backed getter
        /// and setter. Array and string pids get a getter only, returning an IObjectCollection
        /// created on first access.
        /// </summary>
        void BuildGroupPidProperties(Group g, TypeBuilder groupType, Dictionary<String, MethodInfo> mapGroupSetFieldsGetProp, bool emitIL)
        {
            MethodAttributes getPropMethodAttributes =
                    MethodAttributes.Public 
                    | MethodAttributes.Virtual
                    | MethodAttributes.HideBySig 
                    | MethodAttributes.SpecialName;

            if (emitIL == false)
            {
                getPropMethodAttributes |= MethodAttributes.Abstract;
            }

            //Each Pid is emitted as a property for read access and a set "variable" for set access.
            foreach (var pid in g.Pids)
            {
                //Default to the pid's own type...
                Type reportingType = pid.PidType;

                //Decimals are reported as doubles
                if (reportingType == typeof(System.Decimal)) reportingType = typeof(System.Double);

                // This check comes after the Decimal mapping, so an array or string pid ends up as
                // IObjectCollection whatever its element type.
                if (pid.IsArray || pid.IsString)
                {
                    //Arrays and strings are reported as an object collection
                    reportingType = typeof(IObjectCollection);
                }

                //Emit field accesss the GET side. Arrays and strings require an actual variant type field.
                PropertyBuilder propGroup = groupType.DefineProperty(pid.Name, PropertyAttributes.None, reportingType, Type.EmptyTypes);

                // Define the "get" accessor method for property.
                MethodBuilder getPropMthBldr = groupType.DefineMethod("get_" + pid.Name, getPropMethodAttributes, CallingConventions.Standard, 
                                                                                  reportingType, Type.EmptyTypes);

                // Parameter 0 is the return value. Marking it Out, Retval and HasFieldMarshal with
                // MarshalAs IDispatch makes the collection reach COM as an IDispatch retval that
                // VB6 can late-bind.
                if(reportingType == typeof(IObjectCollection))
                {
                    // We want the collection returned to COM callers as an IDispatch pointer,
                    // so the return value is marshalled with the following attribute declaration.
                    CustomAttributeBuilder build;

                    // Tell the marshaller to hand the collection back as IDispatch.
                    build = new CustomAttributeBuilder(typeof(System.Runtime.InteropServices.MarshalAsAttribute).GetConstructor 
                        (new Type[] { typeof(UnmanagedType) }), new object[] { UnmanagedType.IDispatch });

                    // This tells the TLB compiler to interpret the return value as if it were passed back to the caller as a method *parameter* 
                    ParameterBuilder pBld = getPropMthBldr.DefineParameter(0, ParameterAttributes.Out | 
                            ParameterAttributes.Retval | ParameterAttributes.HasFieldMarshal, "ppRetVal");

                    pBld.SetCustomAttribute(build);
                }

                //Assign our "get" accessor method to the property
                propGroup.SetGetMethod(getPropMthBldr);

                //Emit a hidden field to back the property field
                FieldBuilder fieldBuilder = null;
                if(emitIL == true)
                {
                    Type falseType = reportingType;
                    if (reportingType == typeof(IObjectCollection))
                    {
                        // The field holds the concrete ObjectCollection so the getter can create
                        // it with newobj, while the property still returns the interface.
                        falseType = typeof(ObjectCollection);
                    }

                    fieldBuilder = groupType.DefineField("m_" + pid.Name, falseType, FieldAttributes.Private);
                }

                // Collections get no setter. Callers and HandleValues change them only through the
                // object the getter returns.
                if(reportingType != typeof(IObjectCollection))
                {
                    //Emit set access
                    MethodBuilder setPropMthdBldr = groupType.DefineMethod("set_" + pid.Name, getPropMethodAttributes, 
                                                      CallingConventions.Standard, null, new Type[] { reportingType });
                    propGroup.SetSetMethod(setPropMthdBldr);

                    if(emitIL == true)
                    {
                        ILGenerator setGen = setPropMthdBldr.GetILGenerator();
                        //Push ourselves onto the stack so we can assign to our field...
                        setGen.Emit(OpCodes.Ldarg_0);

                        //Push our parameter onto the stack
                        setGen.Emit(OpCodes.Ldarg_1);

                        //Store the parameter in our field
                        setGen.Emit(OpCodes.Stfld, fieldBuilder);
                        setGen.Emit(OpCodes.Ret);

                        // Only setters of non-collection pids go into the map. HandleValues calls
                        // them directly.
                        if (mapGroupSetFieldsGetProp != null) mapGroupSetFieldsGetProp.Add(pid.Name, setPropMthdBldr);
                    }
                }


                if (emitIL == true)
                {
                    ILGenerator getGen = getPropMthBldr.GetILGenerator();

                    if(reportingType == typeof(IObjectCollection))
                    {
                        Label retLabel = getGen.DefineLabel();

                        //Push ourselves onto the stack so we can check our field...
                        getGen.Emit(OpCodes.Ldarg_0);

                        //Push our field onto the stack
                        getGen.Emit(OpCodes.Ldfld, fieldBuilder);
                        // A non-null field skips creation, so the collection is created at most
                        // once per object and then reused.
                        getGen.Emit(OpCodes.Brtrue_S, retLabel);

                        //Field is null so need to instantiate a new and assign it...
                        //Push ourselves onto the stack so we can check our field...

                        getGen.Emit(OpCodes.Ldarg_0);

                        //Ctor, pushed, assigned to field now initialized
                        getGen.Emit(OpCodes.Newobj, typeof(ObjectCollection).GetConstructor(Type.EmptyTypes));
                        // After this store, both paths meet at retLabel with the field set to a
                        // non-null value.
                        getGen.Emit(OpCodes.Stfld, fieldBuilder);

                        getGen.MarkLabel(retLabel);

                        getGen.Emit(OpCodes.Ldarg_0);

                        //Field may have previously existed, or we just initialized it so now we can just ret it...
                        getGen.Emit(OpCodes.Ldfld, fieldBuilder);

                        //Cast to the interface type on the way out.
                        getGen.Emit(OpCodes.Castclass, typeof(IObjectCollection));
                        getGen.Emit(OpCodes.Ret);

                        // For collection pids the getter is stored under the pid name, so
                        // HandleValues gets the lazily created collection.
                        if (mapGroupSetFieldsGetProp != null) mapGroupSetFieldsGetProp.Add(pid.Name, getPropMthBldr);

                    }
                    else
                    {
                        //Get the value at the the field if it exists
                        getGen.Emit(OpCodes.Ldarg_0);

                        //Emit field access to push this onto the stack
                        getGen.Emit(OpCodes.Ldfld, fieldBuilder);

                        //Returning the value...
                        getGen.Emit(OpCodes.Ret);
                    }
                }

            }
        }



        /// <summary>
        /// Values are matched to pids by position. Element i of the PidValue[] argument goes to the
        /// i-th pid in g.Pids. For example, with Pids {A, B} and values [v0, v1], A gets v0 and B
        /// gets v1. A shorter array throws IndexOutOfRangeException when the method runs.
        /// </summary>
        void BuildGroupHandleValuesMethod(Group g, TypeBuilder groupType, Dictionary<String, MethodInfo> mapGroupSetFieldGetProp)
        {
            Int32 pidCounter = 0;

            MethodBuilder mb = groupType.DefineMethod("HandleValues", MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig,
                                  CallingConventions.HasThis, null, new Type[] { typeof(PidValue[]) });

            ILGenerator il = mb.GetILGenerator();

            foreach (var pid in g.Pids)
            {
                // Only IsNumeric pids take the setter path. Any other pid is treated as a
                // collection and needs a getter in the map.
                if (pid.IsNumeric == true)
                {
                    //Standard is such that on the stack bottom to top is far args to near args
                    //Just emit an assignment operation for the numerics here...
                    il.Emit(OpCodes.Ldarg_0);

                    //Push the param array
                    il.Emit(OpCodes.Ldarg_1);

                    //push our slot, now param is sitting at idx1
                    il.Emit(OpCodes.Ldc_I4, pidCounter);

                    //pops idx1, param array, pushes PidValue
                    il.Emit(OpCodes.Ldelem_Ref);

                    //pushes pidvalue.value onto the stack
                    il.EmitCall(OpCodes.Callvirt, typeof(PidValue).GetProperty("Value").GetGetMethod(), null);

                    //Convert the value to a double and pass it to the setter
                    il.EmitCall(OpCodes.Call, typeof(System.Convert).GetMethod("ToDouble", new Type[] { typeof(object) }), null);
                    // A direct call rather than callvirt is used, because the setter is known to
                    // be on this exact class.
                    il.EmitCall(OpCodes.Call, mapGroupSetFieldGetProp[pid.Name], null);
                }
                else
                {
                    //Standard is such that on the stack bottom to top is far args to near args
                    //Collections are fetched through their getter and refilled
                    il.Emit(OpCodes.Ldarg_0);

                    //Call the getter to push the collection onto the stack
                    il.EmitCall(OpCodes.Call, mapGroupSetFieldGetProp[pid.Name], null);

                    // One copy of the collection is consumed by Clear and the other stays on the
                    // stack as the target of AddRange. Without Dup the getter would need a second
                    // call.
                    il.Emit(OpCodes.Dup);

                    //Clear the array before adding
                    il.EmitCall(OpCodes.Callvirt, typeof(IObjectCollection).GetMethod("Clear"), null);

                    //Call addrange on the collection to add the elements of the value...
                    il.Emit(OpCodes.Ldarg_1);

                    //push our slot, now param is sitting at idx1
                    il.Emit(OpCodes.Ldc_I4, pidCounter);

                    //pops idx1, param array, pushes PidValue
                    il.Emit(OpCodes.Ldelem_Ref);

                    //pushes pidvalue.value onto the stack
                    il.EmitCall(OpCodes.Callvirt, typeof(PidValue).GetProperty("Value").GetGetMethod(), null);

                    // The value must be enumerable, or this throws InvalidCastException at run
                    // time.
                    il.Emit(OpCodes.Castclass, typeof(System.Collections.IEnumerable));

                    // Clear then AddRange replaces the contents in place, so a reference a COM
                    // client already holds sees the new values.
                    il.EmitCall(OpCodes.Callvirt, typeof(IObjectCollection).GetMethod("AddRange"), null);

                }
                // The counter advances for every pid, numeric or not, which keeps slot i aligned
                // with pid i.
                pidCounter++;
            }

            il.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// The emitted method looks up this module's group property by group name through
        /// reflection, reads the group object, and invokes that object's HandleValues with the
        /// PidValue[]. A group not in this module is ignored.
        /// </summary>
        void BuildModuleHandleValuesMethod(TypeBuilder modType)
        {
            MethodBuilder mb = modType.DefineMethod("HandleValues", MethodAttributes.Public | MethodAttributes.Virtual |MethodAttributes.HideBySig,
                                      CallingConventions.HasThis, null, new Type[] { typeof(Group), typeof(PidValue[]) });

            ILGenerator il = mb.GetILGenerator();
            Label dynLabel = il.DefineLabel();

            LocalBuilder groupPropInfo = il.DeclareLocal(typeof(System.Reflection.PropertyInfo));

            //First, rip the Group object apart and use its type and name if we find a matching property and method
            il.Emit(OpCodes.Ldarg_0);
            il.EmitCall(OpCodes.Callvirt, typeof(System.Object).GetMethod("GetType"), null);

            //GetType(), so get the name of the param object
            il.Emit(OpCodes.Ldarg_1);
            il.EmitCall(OpCodes.Callvirt, typeof(Group).GetProperty("Name").GetGetMethod(), null);

            il.EmitCall(OpCodes.Callvirt, typeof(System.Type).GetMethod("GetProperty", new Type[] { typeof(String) }), null);
            // GetProperty(string) returns null when no property has that name, which sends the
            // code to the exit label.
            il.Emit(OpCodes.Stloc, groupPropInfo);

            il.Emit(OpCodes.Ldloc, groupPropInfo);

            //Skip the dispatch if no group property of that name is found...
            il.Emit(OpCodes.Brfalse_S, dynLabel);

            //Ok, push our property
            LocalBuilder groupProp = il.DeclareLocal(typeof(System.Object));

            il.Emit(OpCodes.Ldloc, groupPropInfo);

            il.Emit(OpCodes.Ldarg_0);
            // The null argument is the index array, because group properties are not indexed.
            il.Emit(OpCodes.Ldnull);

            //So they're in the same order they are to the invoke call...
            il.EmitCall(OpCodes.Callvirt, groupPropInfo.LocalType.GetMethod("GetValue", new Type[] { typeof(System.Object), typeof(System.Object[]) }), null);
            il.Emit(OpCodes.Stloc, groupProp);

            LocalBuilder methProp = il.DeclareLocal(typeof(MethodInfo));

            //ok, now we check to see if we have Object.HandleValues...
            il.Emit(OpCodes.Ldloc, groupProp);
            il.EmitCall(OpCodes.Callvirt, typeof(System.Object).GetMethod("GetType"), null);
            il.Emit(OpCodes.Ldstr, "HandleValues");

            // GetMethod(string) throws AmbiguousMatchException if the group type ever has more
            // than one public HandleValues overload.
            il.EmitCall(OpCodes.Callvirt, typeof(System.Type).GetMethod("GetMethod", new Type[] { typeof(String) }), null);

            il.Emit(OpCodes.Stloc, methProp);

            il.Emit(OpCodes.Ldloc, methProp);
            // If no HandleValues method is found, the code exits without dispatching.
            il.Emit(OpCodes.Brfalse_S, dynLabel);

            //Needs the one arg for invoke...
            LocalBuilder opArray = il.DeclareLocal(typeof(System.Object[]));
            il.Emit(OpCodes.Ldc_I4_1);
            il.Emit(OpCodes.Newarr, typeof(System.Object));

            il.Emit(OpCodes.Stloc, opArray);
            il.Emit(OpCodes.Ldloc, opArray);
            il.Emit(OpCodes.Ldc_I4_0);

            //First arg... the PidValues...
            il.Emit(OpCodes.Ldarg_2);

            //Store the PidValues in the array and invoke the group handler...
            il.Emit(OpCodes.Stelem_Ref);

            il.Emit(OpCodes.Ldloc, methProp);
            il.Emit(OpCodes.Ldloc, groupProp);
            il.Emit(OpCodes.Ldloc, opArray);

            il.EmitCall(OpCodes.Callvirt, methProp.LocalType.GetMethod("Invoke", new Type[] { typeof(System.Object), typeof(System.Object[]) }), null);
            // Invoke returns null for a void method. Pop discards it so the stack is empty at ret.
            il.Emit(OpCodes.Pop);
            il.MarkLabel(dynLabel);

            il.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// This is the top-level dispatcher. It finds the property named after the module, reads
        /// the module object, and invokes that object's HandleValues(Group, PidValue[]). A module
        /// with no matching property is ignored.
        /// </summary>
        MethodInfo BuildHandleValuesMethod(TypeBuilder typeBuilder)
        {
            MethodBuilder mb = typeBuilder.DefineMethod("HandleValues", MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig,
                                  CallingConventions.HasThis, null, new Type[] { typeof(J1939.Data.Module), typeof(J1939.Data.Group), typeof(PidValue[]) });

            ILGenerator il = mb.GetILGenerator();
            Label dynLabel = il.DefineLabel();

            LocalBuilder modulePropInfo = il.DeclareLocal(typeof(PropertyInfo));

            //First, rip the Module object apart and use its type and name if we find a matching property and method
            il.Emit(OpCodes.Ldarg_0);
            il.EmitCall(OpCodes.Callvirt, typeof(System.Object).GetMethod("GetType"), null);

            //GetType(), so get the name of the param object
            il.Emit(OpCodes.Ldarg_1);
            il.EmitCall(OpCodes.Callvirt, typeof(Module).GetProperty("Name").GetGetMethod(), null);

            il.EmitCall(OpCodes.Callvirt, typeof(Type).GetMethod("GetProperty", new Type[] { typeof(string) }), null);
            // A null PropertyInfo means this object has no property for the module, so no dispatch
            // happens.
            il.Emit(OpCodes.Stloc, modulePropInfo);

            il.Emit(OpCodes.Ldloc, modulePropInfo);

            //if its not there, don't do any dispatch...
            il.Emit(OpCodes.Brfalse_S, dynLabel);

            //Ok, push our property
            LocalBuilder moduleProp = il.DeclareLocal(typeof(System.Object));

            il.Emit(OpCodes.Ldloc, modulePropInfo);

            il.Emit(OpCodes.Ldarg_0);
            // Module properties take no index, so null is passed for the index argument.
            il.Emit(OpCodes.Ldnull);

            //So they're in the same order they are to the invoke call...
            il.EmitCall(OpCodes.Callvirt, modulePropInfo.LocalType.GetMethod("GetValue", new Type[] { typeof(System.Object), typeof(System.Object[]) }), null);
            il.Emit(OpCodes.Stloc, moduleProp);

            LocalBuilder propProp = il.DeclareLocal(typeof(System.Reflection.MethodInfo));

            //ok, now we check to see if we have Object.HandleValues...
            il.Emit(OpCodes.Ldloc, moduleProp);
            il.EmitCall(OpCodes.Callvirt, typeof(System.Object).GetMethod("GetType"), null);
            il.Emit(OpCodes.Ldstr, "HandleValues");

            il.EmitCall(OpCodes.Callvirt, typeof(System.Type).GetMethod("GetMethod", new Type[] { typeof(String) }), null);

            il.Emit(OpCodes.Stloc, propProp);

            il.Emit(OpCodes.Ldloc, propProp);
            // A module object without a public HandleValues is skipped.
            il.Emit(OpCodes.Brfalse_S, dynLabel);

            //Needs the two args for invoke...
            LocalBuilder opArray = il.DeclareLocal(typeof(object[]));
            // The array holds two arguments, the group and the values, in the order of the module
            // HandleValues signature.
            il.Emit(OpCodes.Ldc_I4_2);
            il.Emit(OpCodes.Newarr, typeof(object));

            il.Emit(OpCodes.Stloc, opArray);
            il.Emit(OpCodes.Ldloc, opArray);
            il.Emit(OpCodes.Ldc_I4_0);

            //First arg... the Group...
            il.Emit(OpCodes.Ldarg_2);

            //Store the group on its array and invoke the group handler...
            il.Emit(OpCodes.Stelem_Ref);

            il.Emit(OpCodes.Ldloc, opArray);
            il.Emit(OpCodes.Ldc_I4_1);

            //Second array element.
            il.Emit(OpCodes.Ldarg_3);
            il.Emit(OpCodes.Stelem_Ref);

            il.Emit(OpCodes.Ldloc, propProp);
            il.Emit(OpCodes.Ldloc, moduleProp);
            il.Emit(OpCodes.Ldloc, opArray);

            il.EmitCall(OpCodes.Callvirt, typeof(MethodInfo).GetMethod("Invoke", new Type[] { typeof(System.Object), typeof(System.Object[]) }), null);
            // The null result of invoking a void method is discarded.
            il.Emit(OpCodes.Pop);
            il.MarkLabel(dynLabel);
            il.Emit(OpCodes.Ret);

            // The MethodBuilder is returned so the event handler can emit a direct call to it.
            return mb;
        }

        /// <summary>
        /// Emits a private (object, ReceiveDataEventArgs) handler that passes Source, Group and
        /// GetPidValues() to HandleValues. It also emits the public EventHandler property that
        /// wraps this handler in a delegate over the instance.
        /// </summary>
        void BuildReceiveEventHandlerMethod(TypeBuilder typeBuilder, MethodInfo handler)
        {
            MethodBuilder mb = typeBuilder.DefineMethod("ReceiveDataEventHandler", MethodAttributes.Private | MethodAttributes.HideBySig,
                                            CallingConventions.HasThis, null, new Type[] { typeof(System.Object), typeof(J1939.Data.ReceiveDataEventArgs) });

            
            ILGenerator il = mb.GetILGenerator();
            LocalBuilder source = il.DeclareLocal(typeof(J1939.Data.Module));

            Label lbl = il.DefineLabel();
            //Fetch the event args' Source
            il.Emit(OpCodes.Ldarg_2);
            il.EmitCall(OpCodes.Callvirt, typeof(J1939.Data.ReceiveDataEventArgs).GetProperty("Source").GetGetMethod(), null);

            il.Emit(OpCodes.Stloc, source);
            il.Emit(OpCodes.Ldloc, source);
            // Events with a null Source are dropped, and Group and GetPidValues are never read for
            // them.
            il.Emit(OpCodes.Brfalse_S, lbl);

            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldloc, source);

            il.Emit(OpCodes.Ldarg_2);
            il.EmitCall(OpCodes.Callvirt, typeof(J1939.Data.ReceiveDataEventArgs).GetProperty("Group").GetGetMethod(), null);

            //compute value collection
            il.Emit(OpCodes.Ldarg_2);
            il.EmitCall(OpCodes.Callvirt, typeof(J1939.Data.ReceiveDataEventArgs).GetMethod("GetPidValues"), null);

            // This is a direct call on this, with the stack holding this, the module, the group
            // and the values in declaration order.
            il.EmitCall(OpCodes.Call, handler, null);
            il.MarkLabel(lbl);
            il.Emit(OpCodes.Ret);

            MethodAttributes getPropMethodAttributes =
                    MethodAttributes.Public 
                    | MethodAttributes.Virtual
                    | MethodAttributes.HideBySig 
                    | MethodAttributes.SpecialName;

            PropertyBuilder prop = typeBuilder.DefineProperty("EventHandler", PropertyAttributes.None, typeof(System.EventHandler<J1939.Data.ReceiveDataEventArgs>), Type.EmptyTypes);

            //Emit the EventHandler property get method
            var getHndlrMethod = typeBuilder.DefineMethod("get_EventHandler", getPropMethodAttributes, 
                                                          typeof(System.EventHandler<J1939.Data.ReceiveDataEventArgs>), Type.EmptyTypes);

            ILGenerator gil = getHndlrMethod.GetILGenerator();

            //Emit a ref to our handler...
            gil.Emit(OpCodes.Ldarg_0);
            // Ldarg_0 is the delegate target and Ldftn is the method pointer, which together match
            // the (object, IntPtr) delegate constructor.
            gil.Emit(OpCodes.Ldftn, mb);

            //specify a type for the delgate created as a result to allow coercsion to this type from the method's type...
            gil.Emit(OpCodes.Newobj, typeof(System.EventHandler<J1939.Data.ReceiveDataEventArgs>).GetConstructor(new Type[] { typeof(Object), typeof(IntPtr) }));

            gil.Emit(OpCodes.Ret);
            prop.SetGetMethod(getHndlrMethod);

        }

        /// <summary>
        /// This is assigned only through the out parameter of BuildTypeFromParamDB during
        /// construction.
        /// </summary>
        Type _interface = null;
        MethodInfo _activator = null;
        AssemblyBuilder _assemblyBuilder = null;
    }
}
