using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Spine;
/*
 * spine动画的执行脚本，可以给其他任何挂接
 */

public class SpineAnimationBehaviour : MonoBehaviour {

    private SkeletonAnimation skeletonAnimation;
    private MeshRenderer meshRenderer;
    /// <summary>
    /// Set by the End event and cleared by Start, so it follows the most recent track event.
    /// </summary>
    private bool isEndOfAnimation = false;
    protected bool isInited = false;
    /// <summary>
    /// Keys are matched against e.ToString() of the Spine event.
    /// </summary>
    private Dictionary<string, UnityAction> eventAction;//事件处理
   
	
	public GameObject getGameObject(){
		return gameObject;
	}

    /*
     * 图层的改变，沿用spine动画的代码
     */
    public void changeSortingLayerName(string layername)
    {
        // Each setter runs Init lazily, so it can be called before any other setup. Init expects
        // SkeletonAnimation and MeshRenderer on this object.
        if (!isInited)
            Init();
        meshRenderer.sortingLayerName = layername;
    }

    public void changeSortingOrder(int order)
    {
        if (!isInited)
            Init();
        meshRenderer.sortingOrder = order;
    }

    public void changeSortingLayer(string layername,int order)
    {
        if (!isInited)
            Init();
        meshRenderer.sortingLayerName = layername;
        meshRenderer.sortingOrder = order;
    }

    public void setEventAction(string eventname,UnityAction action)
    {
        if (eventAction == null)
            eventAction = new Dictionary<string, UnityAction>();
        // Add throws on a duplicate event name. Init keeps actions registered before it runs.
        eventAction.Add(eventname,action);
    }

    void OnStartAnimation(Spine.AnimationState state, int trackIndex)
    {
        isEndOfAnimation = false;
    }

    void OnCompleteAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
       
    }

    void OnEndAnimation(Spine.AnimationState state, int trackIndex)
    {
        isEndOfAnimation = true;
       
    }

    /// <summary>
    /// handle the animation event
    /// </summary>
    /// <param name="state"></param>
    /// <param name="trackIndex"></param>
    /// <param name="e"></param>
    void OnEventAnimation(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // Init makes sure of eventAction in the same call that subscribes this handler, so it is
        // never null here.
        if (eventAction.ContainsKey(e.ToString()))
        {
            eventAction[e.ToString()].Invoke();
        }
    }

    public bool IsEndOfAnimation()
    {
        return isEndOfAnimation;
    }
    public bool IsEndOfAnimation(string animname)
    {
        // True only when the current animation is also the named one.
        return isEndOfAnimation && animname == skeletonAnimation.AnimationName;
    }
    /// <summary>
    /// 播放动作,play the animation
    /// </summary>
    /// <param name="animname"></param>
    /// <param name="isLoop"></param>
    public void setAnim(string animname, bool isLoop)
    {
        if (!isInited)
            Init();
        skeletonAnimation.SetAnimation(animname, isLoop);
    }

    public void setSkin(string skinname)
    {
        if (!isInited)
            Init();
        skeletonAnimation.skeleton.SetSkin(skinname);
    }

    /// <summary>
    /// reset the animation
    /// </summary>
    public void resetAnimation()
    {
        if (!isInited)
            Init();

        // Reset is followed by fresh subscriptions, so the rebuilt state reports Start, End,
        // Complete and Event to this component.
        skeletonAnimation.Reset();
        skeletonAnimation.state.Start += OnStartAnimation;
        skeletonAnimation.state.End += OnEndAnimation;
        skeletonAnimation.state.Complete += OnCompleteAnimation;
        skeletonAnimation.state.Event += OnEventAnimation;
        isEndOfAnimation = false;
    }

    /// <summary>
    /// 暂停
    /// pause the animation
    /// </summary>
    public void pauseAnimation()
    {
        if (!isInited)
            Init();
        skeletonAnimation.pauseAnim();
    }

    /// <summary>
    /// 播放
    /// continue the paused animation
    /// </summary>
    public void resumeAnimation()
    {
        if (!isInited)
            Init();
        skeletonAnimation.resumeAnim();
    }


    /// <summary>
    /// set the time scale in the update Method
    /// 用于动画的快慢，常用语时停，TimeScale设置为0，加快或减慢动画
    /// </summary>
    public void setTimeScaleAnimation(float t)
    {
        if (!isInited)
            Init();
        skeletonAnimation.setTimeScale(t);
    }

    /// <summary>
    /// 设置动画速度，加快或减慢动画的速度
    /// set the speed of the animation
    /// </summary>
    public void setAnimationSpeed(float speed) {
        if (!isInited)
            Init();
        skeletonAnimation.setAnimSpeed(speed);
    }

    /// <summary>
    /// 透明度，渐变
    /// set transparent
    /// </summary>
    public void setAlpha(float a)
    {
        if (!isInited)
            Init();
        // Alpha of the skeleton tint, from 0 for invisible to 1 for opaque.
        skeletonAnimation.skeleton.a = a;
    }

    /// <summary>
    /// 颜色渐变
    /// set color
    /// </summary>
    public void setColor(float r, float g, float b)
    {
        if (!isInited)
            Init();
        skeletonAnimation.skeleton.r = r;
        skeletonAnimation.skeleton.g = g;
        skeletonAnimation.skeleton.b = b;
    }

    /// <summary>
    /// 初始化脚本
    /// </summary>
    public virtual void Init()
    {
        // The guard means handlers are subscribed only once. An override must keep isInited set,
        // or handlers are added again.
        if (!isInited)
        {
            skeletonAnimation = transform.GetComponent<SkeletonAnimation>();
            meshRenderer = transform.GetComponent<MeshRenderer>();
            skeletonAnimation.state.Start += OnStartAnimation;
            skeletonAnimation.state.End += OnEndAnimation;
            skeletonAnimation.state.Complete += OnCompleteAnimation;
            skeletonAnimation.state.Event += OnEventAnimation;

            if (eventAction == null)
                eventAction = new Dictionary<string, UnityAction>();
            isInited = true;
        }
    }
}
