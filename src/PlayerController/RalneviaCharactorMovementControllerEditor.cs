/*
 * Custom inspector that lets the user choose the MovementMode subclass used by the controller.
 * OnEnable collects every type in the executing assembly that can be assigned to MovementMode,
 * apart from abstract ones such as the base itself, and points the popup at the current Movement's
 * type, which is added to the list when it comes from another assembly. On each
 * inspector pass, a selection that differs from the current Movement's type creates a new instance
 * of it and marks the target dirty. Otherwise the current movement is shown in an object field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime.PlayerController;
using RalneviaLibrary.Runtime.MacroLibrary;
using System.Linq;
/// <summary>
/// Xeric角色控制器自定义编辑器
/// </summary>
namespace NorreTor.PlayerController
{
	[CustomEditor(typeof(RalneviaCharactorMovementController))]
	class RalneviaCharactorMovementControllerEditor : Editor
	{
		RalneviaCharactorMovementController self;
		/// <summary>
		/// The names are rebuilt on each access, in the same order as MovementTypes, so the popup
		/// index selects the type directly.
		/// </summary>
		string[] MovementTypeNames => MovementTypes.Select(t => t.Name).ToArray();
		List<System.Type> MovementTypes;
		int _selectMovementIndex;
		SerializedObject serializedSelf;
		SerializedProperty movementProperty;
		private void OnEnable()
		{
			self = target as RalneviaCharactorMovementController;
			if (self == null)
			{
				throw new Exception("角色控制器并非角色控制器？");
			}

			MovementTypes = MacroReflection.GetAllAssignableTypeInExecuteAssembly<MovementMode>()
				.Where(a => a != typeof(MovementMode) && !a.IsAbstract).ToList();

			if (MovementTypes == null || MovementTypes.Count <= 0)
			{
				throw new Exception("当前项目中不包含任何有效的角色控制器");
			}

			if (self.Movement != null)
			{
				_selectMovementIndex = MovementTypes.IndexOf(self.Movement.GetType());
				if (_selectMovementIndex < 0)
				{
					MovementTypes.Add(self.Movement.GetType());
					_selectMovementIndex = MovementTypes.Count - 1;
				}
			}
			else
			{
				_selectMovementIndex = 0;
			}
			serializedSelf = new SerializedObject(self);
		}
		private void OnDisable()
		{

		}
		/// <summary>
		/// Returns true only when the button goes from unselected to selected; with select equal to
		/// index it stays false.
		/// </summary>
		bool DrawRadioButton(string label,int index,int select)
		{
			bool lastSelectState = select == index;
			bool currentSelectState = GUILayout.Toggle(lastSelectState, label, "Button");
			return currentSelectState && !lastSelectState;
		}
		public override void OnInspectorGUI()
		{
			serializedObject.Update();

			_selectMovementIndex = EditorGUILayout.Popup("角色控制器模式", _selectMovementIndex, MovementTypeNames);

			// This is written straight to the component, not through the serialized object, so it
			// is recorded for undo, which also marks the component dirty when it changes.
			Undo.RecordObject(self, "忽略时间伸缩");
			self.IgnoreTimeScale = EditorGUILayout.Toggle("忽略时间伸缩", self.IgnoreTimeScale);

			if (self.Movement == null || self.Movement.GetType() != MovementTypes[_selectMovementIndex])
			{
				// Activator.CreateInstance needs a public parameterless constructor and throws
				// MissingMethodException without one.
				if (Activator.CreateInstance(MovementTypes[_selectMovementIndex]) is MovementMode movement)
				{
					self.Movement = movement;
				}
				else
				{
					EditorGUILayout.HelpBox($"角色控制不存在({self.Movement}/{MovementTypes[_selectMovementIndex].Name})", MessageType.Error);
				}
				// SetDirty lets the editor save the replaced Movement.
				EditorUtility.SetDirty(self);
			}
			else
			{
				EditorGUILayout.ObjectField("行动组件", self.Movement, self.Movement.GetType(),false);
			}

			serializedObject.ApplyModifiedProperties();
		}
	}
}
