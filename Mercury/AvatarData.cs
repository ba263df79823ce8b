/*
 * Holds an avatar's editable look, keeps it in step with the picker controls, stores it through
 * the student data provider, and offers undo, reset and random looks. The constructor routes every
 * picker event into a property setter, applies the defaults, then asks the provider for the stored
 * look, which DataReceived applies. Each setter stores its value, raises its change event and
 * calls SaveData. SaveData snapshots all properties into an AvatarDataSerializable, may append it
 * to the undo history, and writes it back. AssignData applies a whole snapshot field by field but
 * saves only once at the end, without adding to history. Saving stays off until the first load
 * response arrives.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using Uniject.Impl;
using Zenject;
using Color = UnityEngine.Color;
using ImagineColor = QuaviTix.Color;

namespace Imagine.Mercury
{
    /// <summary>
    /// Every change to a field goes through a property setter, so the setter is the one place that
    /// notifies listeners and starts a save.
    /// </summary>
    public class AvatarData : IAvatarData
    {
        #region Fields

        /// <summary>
        /// Cap on the snapshots SaveData keeps in _history: when it adds a 21st entry, it drops the
        /// oldest one.
        /// </summary>
        private const int MAX_UNDO_HISTORY = 20;
        private IStudentDataProvider _studentDataProvider;
        private IRandomFactory _randomFactory;
        private IInput _input;
        private IPatternList _patternList;
        private IHairList _hairList;
        private IGlassesList _glassesList;
        private ILogoList _logoList;
        
        /// <summary>
        /// Look used at start-up, by Reset and by SetAvatar(null). It is one shared instance:
        /// SetAvatar(null) makes it CurrentAvatarData, and Reset puts this same object into the
        /// history, so editing its fields would change those entries too. The shirt and pants types
        /// are kept as enum names, which AssignData parses back.
        /// </summary>
        private AvatarDataSerializable _defaults = new AvatarDataSerializable
        {
            SkinColor = new ImagineColor(123, 100, 78),
            HairColor = QuaviTix.Colors.White,
            EyeColor = new ImagineColor(120, 124, 125),
            ShirtColor = QuaviTix.Colors.White,
            ShirtColor2 = QuaviTix.Colors.Black,
            PantsColor = QuaviTix.Colors.White,
            PantsColor2 = QuaviTix.Colors.Black,
            BodyThickness = 0.5f,
            ShirtType = ShirtType.ShortSleeve.ToString(),
            ShirtPattern = "Pattern17",
            PantsType = PantsType.Pants.ToString(),
            PantsPattern = "Pattern17",
            Hair = "none",
            Glasses = "none",
            Logo = "none",
            ShoeColor = QuaviTix.Colors.Black,
            PantsThickness = 1,
        };

        /// <summary>
        /// Backing values for the properties below. Only those setters change them, so each change
        /// also raises an event and reaches SaveData.
        /// </summary>
        private Color _skinColor;
        private Color _hairColor;
        private Color _eyeColor;
        private Color _shirtColor;
        private Color _shirtColor2;
        private Color _pantsColor;
        private Color _pantsColor2;
        private float _bodyThickness;
        private ShirtType _shirtType;
        private string _shirtPattern;
        private PantsType _pantsType;
        private string _pantsPattern;
        private string _hair;
        private string _glasses;
        private string _logo;
        private Color _shoeColor;
        private float _pantsThickness;
        /// <summary>
        /// Stays false until DataReceived runs, whether or not the load succeeded. Until then
        /// SaveData does nothing, so the defaults applied in the constructor are neither saved nor
        /// recorded.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Set while AssignData applies fields one at a time, so the setters' own SaveData calls
        /// return early and a single snapshot is taken at the end.
        /// </summary>
        private bool _bufferingSaves;
        /// <summary>
        /// Decides whether SaveData appends its snapshot to _history. AssignData clears it while
        /// applying a look, so restored or loaded looks are not pushed again. It starts false and
        /// turns true at the end of the constructor's AssignDefaults.
        /// </summary>
        private bool _saveHistory;
        /// <summary>
        /// Undo stack with the oldest entry first. Undo treats the last entry as the look now
        /// shown.
        /// </summary>
        private LinkedList<AvatarDataSerializable> _history = new LinkedList<AvatarDataSerializable>();

        /// <summary>
        /// The look now shown: the one last loaded or set through SetAvatar, or the latest snapshot
        /// SaveData built. Null until a look is loaded or set.
        /// </summary>
        private AvatarDataSerializable _currentAvatarData;

        #endregion

        #region Constructor

        /// <summary>
        /// Each picker's selection event is routed to the matching property setter, so a user pick
        /// takes the same notify-and-save path as a change made in code. The color pickers are told
        /// apart by their Inject ids.
        /// </summary>
        public AvatarData(
            [Inject] IStudentDataProvider studentDataProvider,
            [Inject] IRandomFactory randomFactory,
            [Inject] IInput input,
            [Inject] IPatternList patternList,
            [Inject] IHairList hairList,
            [Inject] IGlassesList glassesList,
            [Inject] ILogoList logoList,
			
            [Inject("SkinColor")] IColorPicker skinColorPicker,
            [Inject("HairColor")] IColorPicker hairColorPicker,
            [Inject("EyeColor")] IColorPicker eyeColorPicker,
            [Inject("ShirtColor")] IColorPicker shirtColorPicker,
            [Inject("ShirtColor2")] IColorPicker shirtColor2Picker,
            [Inject("PantsColor")] IColorPicker pantsColorPicker,
            [Inject("PantsColor2")] IColorPicker pantsColor2Picker,
            [Inject] IPatternPicker patternPicker,
            [Inject] IBodyThicknessPicker bodyThicknessPicker,
            [Inject] IShirtPicker shirtPicker,
            [Inject] IPantsPicker pantsPicker,
            [Inject] IHairPicker hairPicker,
            [Inject] IGlassesPicker glassesPicker,
            [Inject] ILogoPicker logoPicker,
            [Inject("ShoeColor")] IColorPicker shoeColorPicker,
            [Inject] IPantsThicknessPicker pantsThicknessPicker)
        {
            _studentDataProvider = studentDataProvider;
            _randomFactory = randomFactory;
            _input = input;
            _patternList = patternList;
            _logoList = logoList;
            _glassesList = glassesList;
            _hairList = hairList;

            skinColorPicker.ColorSelected += (sender, args) => { SkinColor = args.Color; };
            hairColorPicker.ColorSelected += (sender, args) => { HairColor = args.Color; };
            eyeColorPicker.ColorSelected += (sender, args) => { EyeColor = args.Color; };
            shirtColorPicker.ColorSelected += (sender, args) => { ShirtColor = args.Color; };
            shirtColor2Picker.ColorSelected += (sender, args) => { ShirtColor2 = args.Color; };
            pantsColorPicker.ColorSelected += (sender, args) => { PantsColor = args.Color; };
            pantsColor2Picker.ColorSelected += (sender, args) => { PantsColor2 = args.Color; };
            // Any pattern type other than Shirt is treated as a pants pattern.
            patternPicker.PatternSelected += (sender, args) => { if (args.Type == PatternType.Shirt) { ShirtPattern = args.Name; } else { PantsPattern = args.Name; } };
            bodyThicknessPicker.BodyThicknessSelected += (sender, args) => { BodyThickness = args.Value; };
            shirtPicker.ShirtSelected += (sender, args) => { ShirtType = args.Type; };
            pantsPicker.PantsSelected += (sender, args) => { PantsType = args.Type; };
            hairPicker.HairSelected += (sender, args) => { Hair = args.Name; };
            glassesPicker.GlassesSelected += (sender, args) => { Glasses = args.Name; };
            logoPicker.LogoSelected += (sender, args) => { Logo = args.Name; };
            shoeColorPicker.ColorSelected += (sender, args) => { ShoeColor = args.Color; };
            pantsThicknessPicker.PantsThicknessSelected += (sender, args) => { PantsThickness = args.Value; };
            
            // The defaults are applied before the load is requested. _initialized is still false
            // here, so nothing is saved or recorded, and _currentAvatarData stays null.
            AssignDefaults();
            // The handler is attached before the request, so a completion raised during
            // GetValueAsync is still handled.
            _studentDataProvider.OnGetValueCompleted += DataReceived;
            _studentDataProvider.GetValueAsync(StudentDataKey.Avatar.ToString());
        }

        #endregion

        #region Events

        /// <summary>
        /// Backing delegates for the public events below. The setters raise these, while the custom
        /// add accessors also call a newly added handler once right away.
        /// </summary>
        private event EventHandler<TwoToneColorEventArgs> _skinColorSet;
        private event EventHandler<TwoToneColorEventArgs> _hairColorSet;
        private event EventHandler<TwoToneColorEventArgs> _eyeColorSet;
        private event EventHandler<TwoToneColorEventArgs> _shirtColorSet;
        private event EventHandler<TwoToneColorEventArgs> _pantsColorSet;
        private event EventHandler<FloatEventArgs> _bodyThicknessSet;
        private event EventHandler<ShirtEventArgs> _shirtTypeSet;
        private event EventHandler<PatternEventArgs> _shirtPatternSet;
        private event EventHandler<PantsEventArgs> _pantsTypeSet;
        private event EventHandler<PatternEventArgs> _pantsPatternSet;
        private event EventHandler<HairEventArgs> _hairSet;
        private event EventHandler<GlassesEventArgs> _glassesSet;
        private event EventHandler<LogoEventArgs> _logoSet;
        private event EventHandler<TwoToneColorEventArgs> _shoeColorSet;
        private event EventHandler<FloatEventArgs> _pantsThicknessSet;

        /// <summary>
        /// On subscribe, the handler is first called with a null sender and the current value, so a
        /// new view shows the present look without waiting for a change. Only then is it added for
        /// later changes.
        /// </summary>
        public event EventHandler<TwoToneColorEventArgs> SkinColorSet
        {
            add { value(null, new TwoToneColorEventArgs(_skinColor, TwoToneColorType.Color1)); _skinColorSet += value; }
            remove {_skinColorSet -= value;}
        }
        public event EventHandler<TwoToneColorEventArgs> HairColorSet
        {
            add { value(null, new TwoToneColorEventArgs(_hairColor, TwoToneColorType.Color1)); _hairColorSet += value; }
            remove {_hairColorSet -= value;}
        }
        public event EventHandler<TwoToneColorEventArgs> EyeColorSet
        {
            add { value(null, new TwoToneColorEventArgs(_eyeColor, TwoToneColorType.Color1)); _eyeColorSet += value; }
            remove {_eyeColorSet -= value;}
        }
        public event EventHandler<TwoToneColorEventArgs> ShirtColorSet
        {
            // Two calls on subscribe: Color1 carries ShirtColor and Color2 carries ShirtColor2,
            // because both colors share the one _shirtColorSet event.
            add { 
                value(null, new TwoToneColorEventArgs(_shirtColor, TwoToneColorType.Color1));
                value(null, new TwoToneColorEventArgs(_shirtColor2, TwoToneColorType.Color2));
                _shirtColorSet += value; 
            }
            remove {_shirtColorSet -= value;}
        }
        public event EventHandler<PatternEventArgs> ShirtPatternSet
        {
            add { value(null, new PatternEventArgs(_shirtPattern, PatternType.Shirt)); _shirtPatternSet += value; }
            remove { _shirtPatternSet -= value; }
        }
        public event EventHandler<TwoToneColorEventArgs> PantsColorSet
        {
            // As with the shirt, both pants colors reach the new handler at once, told apart by
            // TwoToneColorType.
            add { 
                value(null, new TwoToneColorEventArgs(_pantsColor, TwoToneColorType.Color1));
                value(null, new TwoToneColorEventArgs(_pantsColor2, TwoToneColorType.Color2));
                _pantsColorSet += value; 
            }
            remove {_pantsColorSet -= value;}
        }

        public event EventHandler<PatternEventArgs> PantsPatternSet
        {
            add { value(null, new PatternEventArgs(_pantsPattern, PatternType.Pants)); _pantsPatternSet += value; }
            remove { _pantsPatternSet -= value; }
        }
        public event EventHandler<FloatEventArgs> BodyThicknessSet
        {
            add { value(null, new FloatEventArgs(_bodyThickness)); _bodyThicknessSet += value; }
            remove { _bodyThicknessSet -= value; }
        }
        public event EventHandler<ShirtEventArgs> ShirtTypeSet
        {
            add { value(null, new ShirtEventArgs(_shirtType)); _shirtTypeSet += value; }
            remove { _shirtTypeSet -= value; }
        }
        public event EventHandler<PantsEventArgs> PantsTypeSet
        {
            add { value(null, new PantsEventArgs(_pantsType)); _pantsTypeSet += value; }
            remove { _pantsTypeSet -= value; }
        }
        public event EventHandler<HairEventArgs> HairSet
        {
            add { value(null, new HairEventArgs(_hair)); _hairSet += value; }
            remove { _hairSet -= value; }
        }
        public event EventHandler<GlassesEventArgs> GlassesSet
        {
            add { value(null, new GlassesEventArgs(_glasses)); _glassesSet += value; }
            remove { _glassesSet -= value; }
        }
        public event EventHandler<LogoEventArgs> LogoSet
        {
            add { value(null, new LogoEventArgs(_logo)); _logoSet += value; }
            remove { _logoSet -= value; }
        }
        public event EventHandler<TwoToneColorEventArgs> ShoeColorSet
        {
            add { value(null, new TwoToneColorEventArgs(_shoeColor, TwoToneColorType.Color1)); _shoeColorSet += value; }
            remove { _shoeColorSet -= value; }
        }
        public event EventHandler<FloatEventArgs> PantsThicknessSet
        {
            add { value(null, new FloatEventArgs(_pantsThickness)); _pantsThicknessSet += value; }
            remove { _pantsThicknessSet -= value; }
        }
		
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Each setter stores the value, raises its event and calls SaveData. There is no equality
        /// check, so setting the same value again still notifies and saves.
        /// </summary>
        public Color SkinColor
        {
            get { return _skinColor; }
            set { _skinColor = value; _skinColorSet.RaiseEvent(null, new TwoToneColorEventArgs(value, TwoToneColorType.Color1)); SaveData();}
        }
        public Color HairColor
        {
            get { return _hairColor; }
            set { _hairColor = value; _hairColorSet.RaiseEvent(null, new TwoToneColorEventArgs(value, TwoToneColorType.Color1)); SaveData(); }
        }
        public Color EyeColor
        {
            get { return _eyeColor; }
            set { _eyeColor = value; _eyeColorSet.RaiseEvent(null, new TwoToneColorEventArgs(value, TwoToneColorType.Color1)); SaveData();}
        }
        /// <summary>
        /// ShirtColor and ShirtColor2 both raise _shirtColorSet; listeners tell them apart by
        /// TwoToneColorType. The pants colors share _pantsColorSet in the same way.
        /// </summary>
        public Color ShirtColor
        {
            get { return _shirtColor; }
            set { _shirtColor = value; _shirtColorSet.RaiseEvent(null, new TwoToneColorEventArgs(value, TwoToneColorType.Color1)); SaveData();}
        }
        public Color ShirtColor2
        {
            get { return _shirtColor2; }
            set { _shirtColor2 = value; _shirtColorSet.RaiseEvent(null, new TwoToneColorEventArgs(value, TwoToneColorType.Color2)); SaveData();}
        }
        public Color PantsColor
        {
            get { return _pantsColor; }
            set { _pantsColor = value; _pantsColorSet.RaiseEvent(null, new TwoToneColorEventArgs(value, TwoToneColorType.Color1)); SaveData();}
        }
        public Color PantsColor2
        {
            get { return _pantsColor2; }
            set { _pantsColor2 = value; _pantsColorSet.RaiseEvent(null, new TwoToneColorEventArgs(value, TwoToneColorType.Color2)); SaveData();}
        }
        public float BodyThickness
        {
            get { return _bodyThickness; }
            set { _bodyThickness = value; _bodyThicknessSet.RaiseEvent(null, new FloatEventArgs(value)); SaveData();}
        }
        public ShirtType ShirtType
        {
            get { return _shirtType; }
            set { _shirtType = value; _shirtTypeSet.RaiseEvent(null, new ShirtEventArgs(value)); SaveData();}
        }
        public string ShirtPattern
        {
            get { return _shirtPattern; }
            set { _shirtPattern = value; _shirtPatternSet.RaiseEvent(null, new PatternEventArgs(value, PatternType.Shirt)); SaveData();}
        }
        public PantsType PantsType
        {
            get { return _pantsType; }
            set { _pantsType = value; _pantsTypeSet.RaiseEvent(null, new PantsEventArgs(value)); SaveData();}
        }
        public string PantsPattern
        {
            get { return _pantsPattern; }
            set { _pantsPattern = value; _pantsPatternSet.RaiseEvent(null, new PatternEventArgs(value, PatternType.Pants)); SaveData();}
        }
        public string Hair
        {
            get { return _hair; }
            set { _hair = value; _hairSet.RaiseEvent(null, new HairEventArgs(value)); SaveData();}
        }
        public string Glasses
        {
            get { return _glasses; }
            set { _glasses = value; _glassesSet.RaiseEvent(null, new GlassesEventArgs(value)); SaveData();}
        }
        public string Logo
        {
            get { return _logo; }
            set { _logo = value; _logoSet.RaiseEvent(null, new LogoEventArgs(value)); SaveData();}
        }
        public Color ShoeColor
        {
            get { return _shoeColor; }
            set { _shoeColor = value; _shoeColorSet.RaiseEvent(null, new TwoToneColorEventArgs(value, TwoToneColorType.Color1)); SaveData();}
        }
        public float PantsThickness
        {
            get { return _pantsThickness; }
            set { _pantsThickness = value; _pantsThicknessSet.RaiseEvent(null, new FloatEventArgs(value)); SaveData();}
        }
        
        #endregion

        #region Data Functions

        /// <summary>
        /// Handles the load response. A failed call or a null value keeps whatever look is showing.
        /// In every case _initialized is set at the end, which turns saving on.
        /// </summary>
        private void DataReceived(object sender, StudentDataProviderEventArgs e)
        {
            if (e.Success)
            {
                AvatarDataSerializable data = e.GetValue<AvatarDataSerializable>();
                if (data != null)
                {
                    // While _initialized is still false, the SaveData call at the end of
                    // AssignData returns early, so the loaded object is made the current look
                    // directly on the next line.
                    AssignData(data);
                    _currentAvatarData = data;
                    // History is emptied, so Undo cannot reach any earlier look, including the
                    // defaults.
                    _history.Clear();
                }
            }
            
            _initialized = true;
        }

        /// <summary>
        /// Snapshots all properties into a new AvatarDataSerializable, makes it the current look,
        /// appends it to history when _saveHistory is set, and writes it under the Avatar key.
        /// </summary>
        private void SaveData()
        {
            // Skipped while the primary mouse button is held or any touch is down, before the
            // first load response, and while AssignData is applying fields. A skipped call takes
            // no snapshot; the next call that runs captures the latest values.
            if (_input.GetMouseButton(0) || _input.TouchCount > 0 || !_initialized || _bufferingSaves) { return; }
            
            AvatarDataSerializable dataObj = new AvatarDataSerializable
            {
                SkinColor = SkinColor.ToImagineColor(),
                HairColor = HairColor.ToImagineColor(),
                EyeColor = EyeColor.ToImagineColor(),
                ShirtColor = ShirtColor.ToImagineColor(),
                ShirtColor2 = ShirtColor2.ToImagineColor(),
                ShirtPattern = ShirtPattern,
                PantsColor = PantsColor.ToImagineColor(),
                PantsColor2 = PantsColor2.ToImagineColor(),
                PantsPattern = PantsPattern,
                BodyThickness = BodyThickness,
                ShirtType = ShirtType.ToString(),
                PantsType = PantsType.ToString(),
                Hair = Hair,
                Glasses = Glasses,
                Logo = Logo,
                ShoeColor = ShoeColor.ToImagineColor(),
                PantsThickness = PantsThickness
            };
            _currentAvatarData = dataObj;
            
            if (_saveHistory)
            {
                _history.AddLast(dataObj);
                // The oldest entry is trimmed from the front: 20 entries plus one makes 21, the
                // first is removed, and 20 remain.
                if (_history.Count > MAX_UNDO_HISTORY) { _history.RemoveFirst(); }
            }

            if (_studentDataProvider != null)
            {
                _studentDataProvider.SetValueAsync(StudentDataKey.Avatar.ToString(), dataObj);
            }
        }
        
        /// <summary>
        /// Applies a whole look through the property setters, so listeners are notified field by
        /// field, yet only one save happens.
        /// </summary>
        private void AssignData(AvatarDataSerializable data)
        {
            _saveHistory = false;
            // Buffering must be on before the first setter runs; otherwise each setter would save
            // a half-applied look.
            _bufferingSaves = true;
            SkinColor = data.SkinColor.ToUnityColor();
            HairColor = data.HairColor.ToUnityColor();
            EyeColor = data.EyeColor.ToUnityColor();
            ShirtColor = data.ShirtColor.ToUnityColor();
            ShirtColor2 = data.ShirtColor2.ToUnityColor();
            ShirtPattern = data.ShirtPattern;
            PantsColor = data.PantsColor.ToUnityColor();
            PantsColor2 = data.PantsColor2.ToUnityColor();
            PantsPattern = data.PantsPattern;
            BodyThickness = data.BodyThickness;
            // Enum.Parse reads either a member name (from SaveData or the defaults) or a numeric
            // string (from Random). For example, "1" gives the value 1. A string it cannot read
            // makes it throw.
            ShirtType = (ShirtType)Enum.Parse(typeof (ShirtType), data.ShirtType);
            PantsType = (PantsType)Enum.Parse(typeof (PantsType), data.PantsType);
            Hair = data.Hair;
            Glasses = data.Glasses;
            Logo = data.Logo;
            ShoeColor = data.ShoeColor.ToUnityColor();
            PantsThickness = data.PantsThickness;
            // Buffering is cleared so this one SaveData runs. _saveHistory is still false at that
            // point and turns true only afterwards, so the snapshot is stored but not added to
            // history. Undo, Reset and Random handle history themselves.
            _bufferingSaves = false;
            SaveData();
            _saveHistory = true;
        }
        
        private void AssignDefaults()
        {
            AssignData(_defaults);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns the object held in _currentAvatarData itself, not a copy.
        /// </summary>
        public AvatarDataSerializable CurrentAvatarData
        {
            get { return _currentAvatarData; }
        }

        /// <summary>
        /// Shows a whole saved look (the gallery's slots); null shows the defaults. The object
        /// passed in becomes CurrentAvatarData as is, so the gallery can find it in its list.
        /// </summary>
        public void SetAvatar(AvatarDataSerializable data)
        {
            // A null argument falls back to the shared _defaults instance.
            AvatarDataSerializable look = data ?? _defaults;
            AssignData(look);
            // When saving was not skipped, the SaveData inside AssignData has just replaced
            // _currentAvatarData with a fresh snapshot; this puts the caller's own object back.
            _currentAvatarData = look;
        }

        /// <summary>
        /// Needs at least two entries: the last is the look now shown and the one before it is the
        /// target. For example, with history [A, B, C], C is removed and B applied, leaving [A, B];
        /// with only one entry nothing happens. AssignData does not push B again.
        /// </summary>
        public void Undo()
        {
            if (_history.Count > 1)
            {
                _history.RemoveLast();
                AssignData(_history.Last.Value);
            }
        }
        /// <summary>
        /// Applies the defaults, then records them in history itself, because AssignData does not.
        /// The entry added is the shared _defaults object.
        /// </summary>
        public void Reset()
        {
            AssignDefaults();
            _history.AddLast(_defaults);
        }
        /// <summary>
        /// Builds a look from random colors, random names from the pattern, hair, glasses and logo
        /// lists, and random shirt and pants types. It applies the look and, like Reset, records it
        /// in history itself.
        /// </summary>
        public void Random()
        {
            AvatarDataSerializable newData = new AvatarDataSerializable()
            {
                SkinColor = GetRandomColor(),
                HairColor = GetRandomColor(),
                EyeColor = GetRandomColor(),
                ShirtColor = GetRandomColor(),
                ShirtColor2 = GetRandomColor(),
                ShirtPattern = _patternList.FetchRandomPatternName(),
                PantsColor = GetRandomColor(),
                PantsColor2 = GetRandomColor(),
                PantsPattern = _patternList.FetchRandomPatternName(),
                BodyThickness = (float)_randomFactory.NextDouble(),
                ShirtType = _randomFactory.Next(0, Enum.GetNames(typeof(ShirtType)).Length).ToString(),
                PantsType = _randomFactory.Next(0, Enum.GetNames(typeof(PantsType)).Length).ToString(),
                Hair = _hairList.FetchRandomHairName(),
                Glasses = _glassesList.FetchRandomGlassesName(),
                Logo = _logoList.FetchRandomLogoName(),
                ShoeColor = GetRandomColor(),
                PantsThickness = (float)_randomFactory.NextDouble()
            };
            
            AssignData(newData);
            _history.AddLast(newData);
        }

        /// <summary>
        /// Each of the three channels is drawn separately with bounds 0 and 256; no alpha is
        /// passed.
        /// </summary>
        private ImagineColor GetRandomColor()
        {
            return new ImagineColor(
                _randomFactory.Next(0, 256),
                _randomFactory.Next(0, 256),
                _randomFactory.Next(0, 256)
            );
        }
        #endregion
    }

    /// <summary>
    /// Snapshot of one look in storable form, with colors as ImagineColor and the shirt and pants
    /// types as strings. SaveData writes this form and DataReceived reads it back. Instances are
    /// shared by reference between _currentAvatarData, _history and callers.
    /// </summary>
    public class AvatarDataSerializable
    {
        public ImagineColor SkinColor;
        public ImagineColor HairColor;
        public ImagineColor EyeColor;
        public ImagineColor ShirtColor;
        public ImagineColor ShirtColor2;
        public string ShirtPattern;
        public ImagineColor PantsColor;
        public ImagineColor PantsColor2;
        public string PantsPattern;
        public float BodyThickness;
        /// <summary>
        /// Enum text that AssignData parses: SaveData and the defaults write the member name, while
        /// Random writes a numeric string.
        /// </summary>
        public string ShirtType;
        public string PantsType;
        public string Hair;
        public string Glasses;
        public string Logo;
        public ImagineColor ShoeColor;
        public float PantsThickness;
    }
}
