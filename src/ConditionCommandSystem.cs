/*
 * Runs the command components on this GameObject whenever all its condition components are met.
 * Start gathers and sorts both lists. Update polls the conditions only while the system is
 * enabled, under its run limit and not already running, and starts the command coroutine when all
 * of them pass. timesRun counts finished runs against maxTimesToRun, and EnableCCS and DisableCCS
 * switch the system and the objects it shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConditionCommandSystem : MonoBehaviour {

    public bool runInfinitely = false;
    /// <summary>
    /// Ignored when runInfinitely is set. With 2, after two runs the next IsActive call sees 2
    /// &gt;= 2 and disables the system.
    /// </summary>
    public int maxTimesToRun = 1;

    private int timesRun = 0;
    public int TimesRun {
        get {
            return timesRun;
        }
    }

    public bool isEnabled = false;
    private bool isExecutingCommands = false;

    public GameObject[] objectsShownWhenEnabled;

    public string note;
    public bool debugMode = false;

    private List<ICondition> conditions;
    private List<ICommand> commands;
    private List<ICondition> unmetConditions;

    void Start(){
        if(debugMode){
            Debug.Log("This CCS is initializing",this);
        }
        // Only components on this GameObject are used, sorted by ascending order; List.Sort is
        // unstable, so equal orders may run in any sequence.
        conditions = new List<ICondition>(GetComponents<ICondition>());
        conditions.Sort(delegate(ICondition ic1, ICondition ic2) {
            return ic1.order.CompareTo(ic2.order);
        }
        );
        commands = new List<ICommand>(GetComponents<ICommand>());
        commands.Sort(delegate(ICommand ic1, ICommand ic2) {
            return ic1.order.CompareTo(ic2.order);
        }
        );
        // TimesRun is still 0 here, so a maxTimesToRun of 0 or less starts the system disabled,
        // even with runInfinitely set.
        if(isEnabled == true && TimesRun < maxTimesToRun){
            EnableCCS();
        } else {
            DisableCCS();
        }
    }

    public  bool AllConditionsMet {get; private set;}

    void Update(){
        if(isExecutingCommands == false && IsActive()){
            AllConditionsMet = ConditionsAreMet();
            if(AllConditionsMet) {
                StartCoroutine(ExecuteCommands());
            }
        }
    }

    /// <summary>
    /// Does not reset timesRun, so a system that has used up its runs is disabled again on the next
    /// Update unless runInfinitely is set.
    /// </summary>
    public void EnableCCS(){
        if(debugMode) {
            Debug.Log("Enabling CCS", this);
        }
        isEnabled = true;
        foreach(GameObject go in objectsShownWhenEnabled) {
            go.SetActive(true);
        }
    }

    public void DisableCCS(){
        if(debugMode) {
            Debug.Log("Disabling CCS", this);
        }
        isEnabled = false;
        foreach(GameObject go in objectsShownWhenEnabled) {
            go.SetActive(false);
        }
    }

    private bool IsActive(){
        if(isEnabled == false){
            return false;
        }
        if(runInfinitely == false && TimesRun >= maxTimesToRun){
            DisableCCS();
            return false;
        }
        return true;
    }

    private bool ConditionsAreMet(){
        if(conditions == null){
            if(debugMode){
                Debug.Log("This CCS is unconditional", gameObject);
            }
            return true;
        }
        // Conditions are checked in sort order and the loop stops at the first unmet one; an empty
        // list counts as all met.
        foreach(ICondition condition in conditions) {
            if(condition.InternalIsMet() == false) {
                if(debugMode) {
                    Debug.Log("Blocked on " + condition.GetType() + (condition.invertCondition? " (inverted)" : string.Empty), gameObject);
                }
                return false;
            }
            if(debugMode) {
                Debug.Log("Condition met: " + condition.GetType(), gameObject);
            }
        }
        return true;
    }

    private IEnumerator ExecuteCommands(){
        if(debugMode){
            Debug.Log("Executing commands.", this);
        }
        // StartCoroutine runs this body up to its first yield at once, so the flag is already set
        // before Update checks it again.
        isExecutingCommands = true;
        if(commands != null){
            foreach(ICommand command in commands) {
                if(command.enabled == false) {
                    Debug.Log("Command disabled, skipping");
                    continue;
                }
                // Blocking commands are awaited; others are started and left running, so the run
                // can be counted as finished before they end.
                if(command.isBlocking == true){
                    if(debugMode) {
                        Debug.Log("Running: " + command.GetType() + ", blocking", gameObject);
                    }
                    yield return StartCoroutine(command.ExecuteCommand());
                    if(debugMode) {
                        Debug.Log("Completed: " + command.GetType() + ".", gameObject);
                    }
                } else {
                    if(debugMode) {
                        Debug.Log("Running: " + command.GetType() + ", not blocking.", gameObject);
                    }
                    StartCoroutine(command.ExecuteCommand());
                }
            }
        }
        timesRun++;
        isExecutingCommands = false;
        yield return null;
    }

    void OnDrawGizmos(){


    }
}
