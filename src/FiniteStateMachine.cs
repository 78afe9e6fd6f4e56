/*
 * Runs a state machine whose states are enum values bound by reflection to methods named after
 * each state. Setting currentState starts the old state's End coroutine, looks up or builds the
 * new state's StateData, then starts its Start coroutine, and Update calls the active state's
 * Update each frame. A flag marks when state code is running; a change requested during that time
 * is held in _nextState and applied as soon as the call returns, so a state never switches
 * mid-callback.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FiniteStateMachine<EnumType> : MonoBehaviour {
    #region Data
    /// <summary>
    /// Delegates for one state: Start and End run as coroutines, and Update runs every frame.
    /// </summary>
    public class StateData {
        public Func<IEnumerator> StartState;
        public Action UpdateState;
        public Func<IEnumerator> EndState;
    }
    
    private StateData _currentStateData = null;
    private Dictionary<EnumType,StateData> _cachedStates = new Dictionary<EnumType,StateData>();
    
    private bool _isInStateCallInternal = false;
    private bool _needsStateChange = false;
    private EnumType _nextState   = default(EnumType);
    private EnumType _currentState= default(EnumType);
    private EnumType _lastState   = default(EnumType);
    #endregion
    
    #region Accessors
    private bool _isInStateCall {
        get {
            return _isInStateCallInternal;
        }
        // Clearing this flag applies any change deferred while state code ran, so the transition
        // happens after the callback returns rather than inside it.
        set {
            if (_isInStateCallInternal != value) {
                _isInStateCallInternal = value;
                if (!_isInStateCallInternal && _needsStateChange) {
                    _needsStateChange = false;
                    currentState = _nextState;
                }
            }
        }
    }
    
    public EnumType currentState {
        get { 
            return _currentState;
        }
        set {
            // Reassigning the same state is ignored unless no state data is loaded yet, so the
            // first assignment, even of the default value, still triggers a transition.
            if (_currentState == null || !_currentState.Equals(value) || _currentStateData == null) {
                if (_isInStateCall) {
                    _needsStateChange = true;
                    _nextState = value;
                } else {
                    // The old value is kept for lastState before switching.
                    _lastState      = _currentState;
                    _currentState   = value;
                    TransitionState();
                }
            }
        }
    }
    
    public EnumType lastState {
        get {
            return _lastState;
        }
    }
    #endregion
    
    #region Methods
    private static void DoNothing() { }
    private static IEnumerator DoNothingCoroutine() { yield break; }
    private static IEnumerator DoActionCoroutine(Action a) { a(); yield break; }
    #endregion
    
    #region Monobehavior
    protected virtual void Start() { }
    
	protected virtual void Update () {
		if (_currentStateData != null) {
            _isInStateCall = true;
			_currentStateData.UpdateState();
            _isInStateCall = false;
        }
	}
    #endregion
    
    private void TransitionState() {
        // StartCoroutine runs the End coroutine up to its first yield right away; anything after a
        // yield keeps running alongside the new state.
        if (_currentStateData != null && _currentStateData.EndState != null) {
            _isInStateCall = true;
            StartCoroutine(_currentStateData.EndState());
            _isInStateCall = false;
        }
        if (_currentState == null) {
            _currentStateData = null;
            return;
        }
        // States are resolved lazily: the first visit reflects over this component, and later
        // visits reuse the cached delegates.
        if (!_cachedStates.TryGetValue(_currentState, out _currentStateData)) {
            RegisterState(_currentState, this);
            _currentStateData = _cachedStates[_currentState];
        }
        _isInStateCall = true;
        StartCoroutine(_currentStateData.StartState());
        _isInStateCall = false;
    }


    public void RegisterState(EnumType stateVal, object stateObj) {
        StateData data;
        if (_cachedStates.TryGetValue(stateVal, out data) == false) {
            data = new StateData();
            _cachedStates[stateVal] = data;
        }
        // Any existing entry is overwritten, so calling again rebinds a state to another object.
        data.StartState = ConfigureDelegate<Func<IEnumerator>>(stateObj, "Start", DoNothingCoroutine);
        data.UpdateState= ConfigureDelegate<Action>(stateObj, "Update", DoNothing);
        data.EndState   = ConfigureDelegate<Func<IEnumerator>>(stateObj, "End", DoNothingCoroutine);
    }
    
    private T ConfigureDelegate<T>(object stateObj, string methodRoot, T Default) where T: class {
        BindingFlags flags = BindingFlags.Instance|BindingFlags.NonPublic|BindingFlags.Public|BindingFlags.FlattenHierarchy;
        // When binding to this component the name is built from currentState, e.g. Idle_Start; for
        // any other object it is StartState, UpdateState or EndState.
        string name = ((stateObj == (object)this) ? (name = currentState + "_" + methodRoot) : (name = methodRoot + "State"));
        MethodInfo method = stateObj.GetType().GetMethod(name, flags);
        if(method != null) {
            // A Start or End method that does not return IEnumerator is wrapped in a one-step
            // coroutine that calls it and stops.
            if (typeof(T) == typeof(Func<IEnumerator>) && method.ReturnType != typeof(IEnumerator)) {
                Action a = Delegate.CreateDelegate(typeof(Action), stateObj, method) as Action;
                Func<IEnumerator> ff = () => { return DoActionCoroutine(a); };
                return ff as T;
            } else {
                return Delegate.CreateDelegate(typeof(T), stateObj, method) as T;
            }
        }
        // With no matching method the state gets a do-nothing default, so the delegates it is
        // given are never null.
        return Default;
    }
}
